/*
 * Keeps its GameObject only off mobile: on Android or iPhone the whole object is destroyed,
 * elsewhere only this component is removed.
 */
using UnityEngine;

public class DesktopOnly : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Destroy(this);
        }
	}
}
