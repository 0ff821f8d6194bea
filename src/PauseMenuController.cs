using UnityEngine;
public class PauseMenuController : MonoBehaviour {
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void HideSocial(bool hide)
    {
    }
}
