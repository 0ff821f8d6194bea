/*
 * On a release over a layer-8 collider named NewChakram, looks through the tagged chakrams for the
 * first one of type NotForAction. If that chakram has been fired, it plays the click effect and
 * sound, destroys the chakram and asks GameManagerController for a new one.
 */
using UnityEngine;

public class NewChakramScript : MonoBehaviour {

    private GameObject Chakram;
    private bool Effect;
    public ParticleSystem ClickEffectRef;
    void Start () 
    {
   
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetMouseButtonUp(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 8))
            {
              

                if (hit.transform.name == "NewChakram")
                {

                    foreach (GameObject Chak in GameObject.FindGameObjectsWithTag(Tags.ChakramTag))
                    {
                        ChakramController ControllerRef = Chak.GetComponent<ChakramController>();
                        if (ControllerRef)
                        {
                            if (ControllerRef.Type == ChakramController.ChakramType.NotForAction)
                            {

                                if (ControllerRef.IsChakramFired())
                                {
                                    ClickEffectRef.enableEmission = true;
                                    ClickEffectRef.Play();
                                     audio.Play();
                                    Destroy(Chak);
                                    GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().CreateChakram();
                                }
                              
                                // The search stops at the first NotForAction chakram, whether or
                                // not it has been fired.
                                return;
                            }

                        }
                    }
                   

                }

            }
        }
      
	}
}
