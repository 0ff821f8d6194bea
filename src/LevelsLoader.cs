/*
 * Handles the startup choice between two scenes. Escape quits. A left-button release raycasts into
 * layer 9, and a hit object named "standard" or "hd" sets the Animator's State to 2 or 3 and then
 * loads StandardLevel or HDLevel once the attached clip has played. Hits on other names do
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class LevelsLoader : MonoBehaviour
{
    public string StandardLevel;
    public string HDLevel;

    private string LevelToLoad;
    private bool StartEffect;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
            return;
        }

        // StartEffect blocks any further choice once loading has begun.
        if (Input.GetMouseButtonUp(0) && !StartEffect)
        {
            RaycastHit LevelHit;
            // The mask 1 << 9 limits hits to layer 9.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out LevelHit, Mathf.Infinity, 1 << 9))
            {
                LevelToLoad = LevelHit.transform.name;

                if (LevelToLoad == "standard")
                {
                    Animator BoxAnim = this.GetComponent<Animator>();
                    BoxAnim.SetInteger("State", 2);
                    LevelToLoad = StandardLevel;
                    BoxAnim.enabled = true;
                    StartEffect = true;
                    StartCoroutine("StartLoading");
                }
                else if (LevelToLoad == "hd")
                {
                    Animator BoxAnim = this.GetComponent<Animator>();
                    BoxAnim.SetInteger("State", 3);
                    LevelToLoad = HDLevel;
                    StartEffect = true;
                    BoxAnim.enabled = true;
                    StartCoroutine("StartLoading");
                }
            }
        }
    }

    /// <summary>
    /// Started by name; waits the attached clip's length so the sound finishes before the scene
    /// loads.
    /// </summary>
    IEnumerator StartLoading()
    {
        audio.Play();
        yield return new WaitForSeconds(audio.clip.length);
        Application.LoadLevel(LevelToLoad);
    }
}
