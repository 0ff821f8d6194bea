/*
 * Level-select screen for one world. On Start it keeps the screen awake, shows an ad and dresses
 * each level object with a progress texture, the saved score and a lock icon taken from
 * WorldsLevelsController. Each frame, a mouse release over a layer-8 collider named "world-level"
 * either plays the select sound for an unlocked level, or spawns the locked effect and vibrates
 * for a locked one. When the sound ends, the loading mesh is shown and the scene with the clicked
 * object's name loads. Escape returns to MainMenu once the 0.3 s delay has passed.
 */
using UnityEngine;
using System.Collections;

public class WorldLevelsLoaderController : MonoBehaviour {

	public GameObject[] Levels;
	public AudioClip LockedClip;
	public Texture[] Textures;
	public int WorldNumber;
	private bool EnableEscape;
	public GameObject LockedParticleSystem;

	private string ScoreName ="Score";
	private string TextureName ="Texture";
	private string LockName ="Lock";
	/// <summary>
	/// Name of the chosen level object; once it is set, further clicks are ignored and the scene
	/// loads as soon as the audio stops.
	/// </summary>
	private string SelectedWorld;

	public Texture2D CursorTexture;

	// Use this for initialization
	void Start () 
	{
		Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		AdSystem.showAdd ();
		if (WorldNumber==0)
			Debug.LogError("Initilize world number ");

		InitializeLevelsLocks ();
		StartCoroutine (EnableEscapeCoroutine ());
	}
	private IEnumerator EnableEscapeCoroutine()
	{
		yield return new WaitForSeconds (.3f);
		// Escape is ignored until this flag is set, 0.3 s after Start.
		EnableEscape = true;
	}
	void InitializeLevelsLocks()
	{
		MainMenuController.UpdateAudioSettings ();
		MainMenuController.UpdateMusicSettings ();

		for (int i=0;i< Levels.Length ; i++) 
		{
			// Array slot i is treated as level i+1.
			int LevelNumber=i+1;
			// Progress from 0 to 1 maps onto texture indices; e.g. with 5 textures, progress 0.6
			// gives (int)(0.6*4) = 2, and full progress picks the last texture.
			int TextureIndex=(int)(WorldsLevelsController.GetLevelAchieveProgress(WorldNumber,LevelNumber) *(Textures.Length-1));
			Levels[i].transform.Find(TextureName).renderer.material.mainTexture=Textures[TextureIndex];

			Levels[i].transform.Find(ScoreName).GetComponent<TextMesh>().text=WorldsLevelsController.GetLevelAchievedScore(WorldNumber,LevelNumber).ToString ();
			bool result= WorldsLevelsController.IsLevelLocked(WorldNumber,LevelNumber);

			Levels[i].transform.Find(LockName).renderer.enabled=result;
		}
	}
	// Update is called once per frame
	void Update () 
	{
		Screen.showCursor = false;
		// Go back to the main menu when Escape is pressed
		if (Input.GetKeyDown (KeyCode.Escape) && EnableEscape) 
		{
			Application.LoadLevel("MainMenu");
		}
		WorldsLevelsController.DebugKeys ();


		RaycastHit rayHit;
		// The layer mask 256 is bit 8, so only colliders on layer 8 are hit.
		if(Input.GetMouseButtonUp(0) && SelectedWorld==null &&  Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out rayHit,Mathf.Infinity,256))
		{
			string str=rayHit.transform.name;
			if(str.Contains("-"))
			{
				// The name is split around the first '-', so "2-15" gives world 2, level 15; a
				// non-numeric part would make int.Parse throw.
				int World=int.Parse(str.Substring(0,str.IndexOf("-")));
				int Level=int.Parse(str.Substring(str.IndexOf("-")+1));
				if(!WorldsLevelsController.IsLevelLocked(World,Level))
				{
					SelectedWorld=str;
					audio.Play();
				}
				else
				{
					Instantiate(LockedParticleSystem,rayHit.point,Quaternion.identity);
					SettingsController.Vibrate();
				}
			}
		}
		if(SelectedWorld!=null && !audio.isPlaying)
		{
			// The scene that loads has the same name as the clicked object, the "world-level" id.
			GameObject.FindGameObjectWithTag(Tags.LoadingTag).GetComponent<MeshRenderer>().enabled=true;
			Application.LoadLevel(SelectedWorld);
		}
	}
	public void OnGUI()
	{
		WorldsLevelsController.DebugKeysOnGUI ();
	}
}
