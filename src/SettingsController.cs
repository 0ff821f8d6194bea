using UnityEngine;

public class SettingsController : MonoBehaviour {

	public static void Vibrate()
	{
		if(PlayerPrefs.GetInt(MainMenuController.VibrationSettingsKey, 1) == 1)
		{
			#if UNITY_IPHONE || UNITY_ANDROID
			Handheld.Vibrate();
			#endif
		}
	}
	
	/// <summary>
	/// Cursors the center.
	/// </summary>
	/// <returns>
	/// The offset of cursor center.
	/// </returns>
	/// <param name='CursorTexture'>
	/// Cursor texture.
	/// </param>
	public static Vector2 CursorCenter(Texture2D CursorTexture)
	{
		int w_h = 30;
		return new Vector2(w_h / 2, w_h / 2);
	}
	
	
	public static bool FindObjectWithTag(Transform root, string tag)
	{
		foreach(Transform child in root)
		{
			if(child.tag == tag)
			{
				return true;
			}
			
			if(child.childCount > 0)
			{
				if(FindObjectWithTag(child, tag))
				{
					return true;
				}
			}
		}
		
		return false;
	}
	public Renderer Low;
	public Renderer High;
	public Material Check;
	public Material UnCheck;
	public Camera RenderCamera;
	public RenderTexture HighRenderTexture;
	public RenderTexture LowRenderTexture;
	
	string QualityKey = "quality";
	
	// Use this for initialization
	Animator anim;
	void Start () {
		anim = GetComponent<Animator>();
		UpdateQuality();
	}
	
	void UpdateQuality()
	{
		if(PlayerPrefs.GetInt(QualityKey, 0) == 0)
		{
			RenderCamera.targetTexture = LowRenderTexture;
			Low.material = Check;
			High.material = UnCheck;
		}
		else 
		{
			High.material = Check;
			Low.material = UnCheck;
			RenderCamera.targetTexture = HighRenderTexture;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonUp(0))
		{
			RaycastHit hit;
			if (Physics.Raycast (Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << 9)) 
			{
				if(hit.transform.name == "settings")
				{
					audio.Play();
					if(anim.GetCurrentAnimatorStateInfo(0).IsName("on"))
					{
						anim.SetInteger("State", 0);
					}
					else
					{
						anim.SetInteger("State", 1);
					}
				}
				
				if(anim.GetCurrentAnimatorStateInfo(0).IsName("on"))
				{
					if(hit.transform.name == "low")
					{
						PlayerPrefs.SetInt(QualityKey, 0);
						UpdateQuality();
					}
					else  if(hit.transform.name == "high")
					{
						PlayerPrefs.SetInt(QualityKey, 1);
						UpdateQuality();
					}
				}
			}
		}
	}
}
