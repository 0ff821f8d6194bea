/*
 * Shows a score value (negative for a penalty) as text at a position in a colour. The text prefab
 * can carry FadeOutDestruction, which fades it and takes it away.
 */
using UnityEngine;

public class ScoreValueController : MonoBehaviour
{
    public GameObject ValuePref;

    public void AddValue(Vector3 Position, int Value, Color ValueColor)
    {
        GameObject ValueRef = (GameObject)Instantiate(ValuePref, Position, ValuePref.transform.rotation);
        TextMesh ValueText = ValueRef.GetComponentInChildren<TextMesh>();
        ValueText.text = Value.ToString();
        ValueText.renderer.material.color = ValueColor;
    }
}
