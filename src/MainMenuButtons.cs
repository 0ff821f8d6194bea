/*
 * Opens the matching social page when a menu button object is clicked.
 */
using UnityEngine;

public class MainMenuButtons : MonoBehaviour {
    private string Facebook_Button = "FaceBook_Button";
    private string Twitter_Button = "Twitter_Button";
	void Start () {
	
	}
	
	void Update () {
        RaycastHit Hit;
        // On left-button release, casts an unlimited-distance ray from the cursor that only hits
        // layer 9 (mask 1 << 9), then matches the hit object's name against the stored button
        // names.
        if (Input.GetMouseButtonUp(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out Hit, float.PositiveInfinity, 1 << 9))
        {
            if (Hit.transform.name == Facebook_Button)
            {
                FaceBookController.OpenOurFaceBookPage();
            }
            else if (Hit.transform.name == Twitter_Button)
            {
                FaceBookController.OpenOurTwitterPage();
            }
        }

	}
}
