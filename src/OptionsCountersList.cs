/*
 * At start, hands its counter text objects to the OptionsController on the object tagged as the
 * options menu, if one exists.
 */
using UnityEngine;
public class OptionsCountersList : MonoBehaviour {
    public GameObject[] Counters;

    void Start()
    {
        GameObject OptionsMenu = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
        if (OptionsMenu)
        {
            OptionsMenu.GetComponent<OptionsController>().SetCountersList(Counters);
        }
    }
}
