using UnityEngine;
public class OneInstanceController : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        GameObject[] AllMusic = GameObject.FindGameObjectsWithTag(Tags.OneInstanceTag);
        foreach (GameObject Item in AllMusic)
        {
            if (Item.gameObject != gameObject)
            {
                Destroy(Item.gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    
}
