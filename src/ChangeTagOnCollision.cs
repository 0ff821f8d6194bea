/*
 * Retags ObjectToChangeTag to NewTag when anything tagged TargetColliderTage, "Chakram" by
 * default, touches this object by trigger or collision.
 */
using UnityEngine;

public class ChangeTagOnCollision : MonoBehaviour {
	public string NewTag;
	public GameObject ObjectToChangeTag;
	public string TargetColliderTage = "Chakram";
	// Use this for initialization
	void Start () {
	
	}
	void OnTriggerEnter(Collider c) {
		Change (c.transform.tag);
	}
	void OnCollisionEnter(Collision c) {
		Change (c.transform.tag);
	}
	void Change(string tag) {
		if (tag == TargetColliderTage)
			ObjectToChangeTag.tag = NewTag;
	}
}
