/*
 * Draws a followed transform's path with a LineRenderer. ChakramFired sets the target and first
 * point; afterwards FixedUpdate adds a point every Interval seconds and rebuilds the whole line.
 */
using UnityEngine;
using System.Collections;

public class LineDrawController : MonoBehaviour
{
    public float Interval = 1, WaitInterval = 0.2f;
    public Transform TransformToFollow;

    LineRenderer Line;
    ArrayList Points = new ArrayList();

    float Timer = 0, WaitTimer = 0;
    int index = 0;

    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
        // Line is assigned only in ChakramFired, which must run before points are drawn.
        if (TransformToFollow)
        {
            if (Timer <= 0)
            {
                Timer = Interval;

                Points.Add(TransformToFollow.position);
                // Tiling grows 10 per point, for example 4 points give 40.
                renderer.material.mainTextureScale = new Vector2(Points.Count * 10, 1);
                this.Line.SetVertexCount(this.Points.Count);
                for (int i = 0; i < Points.Count; i++)
                    Line.SetPosition(i, (Vector3)Points[i]);
            }
            else
                Timer -= Time.deltaTime;
        }
    }

    public void ChakramFired(GameObject Chakram)
    {
        TransformToFollow = Chakram.transform;
        Line = GetComponent<LineRenderer>();

        if (TransformToFollow)
            Points.Add(TransformToFollow.position);
    }
}
