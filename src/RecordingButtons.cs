/*
 * Runs a screen that records a scene, previews it, encodes it to video, and then plays or shares
 * it. An Animator integer named by State shows each step. The first tap on Record starts frame and
 * sound recording, and a second tap moves to preview. After that, Make starts encoding. Each
 * frame, Update also refreshes the percentage, the countdown and the encoding result.
 * IsStateRecording, RecordButtonEnable, IsVideoMaking and IsEncoderStarted together decide which
 * step may run, and StartCancel resets them all.
 */
using UnityEngine;
using System.Collections;

public class RecordingButtons : MonoBehaviour {
	
	public int TimeOutInterval=10;
	
	public string MainMenu;

	public TextMesh TimeOut;

	public TextMesh Progress;

	public TextMesh ErrorMessage;

	public GameObject ProgressContainer;

	public GameObject ProgressBar;

	/// <summary>
	/// Values set on this parameter are 0 idle, 1 recording, 2 preview, 3 encoding or failed, 4
	/// encoded and 100 loading.
	/// </summary>
	string State="State";
	
	string Button_Record="Button-Record";
	
	string Button_Make="Button-Make";
	
	string Button_Cancel="Button-Cancel";
	
	string Button_Play="Button-Play";
	
	string Button_Share="Button-Share";

	string Button_FaceBook="Button-FaceBook";

	public SaveListener saveListener;

	public MainCharacter Character;

	public GameObject Ground;

	public Animator[] Animations;

	Animator anim ;

	bool IsStateRecording=false;

	string VideoPath;

	public GameObject PlayButton;

	string StartTheMakeVideoCoroutine="StartTheMakeVideo";
				
	public GameObject Loading;

	bool IsVideoEncodedSuccessfully;
	float Timer ;
	bool TimeOutEffectDone;
	float ExpectedEncoderTimer;
	float Interval=1;
	/// <summary>
	/// Share of the shown percentage given to frame capture; encoding fills the remainder up to
	/// 100.
	/// </summary>
	int OffscreenProgress=80;
	/// <summary>
	/// Seconds between each one-point rise of the estimated encoding percentage; Start sets it to 6
	/// in scenes whose name contains HD.
	/// </summary>
	float ExpectedEncoderInterval=5;
	int ExpectedEncoderValue;
	bool IsEncoderStarted=false;
	int ExpectedEncoderOffset=1;

	public Camera MainCameraRef;

	public Camera RecordingCameraRef;

	bool IsPreview=false;

	bool IsRecording=false;

	bool IsVideoMaking=false;

	public GameObject Birds;

	// Use this for initialization
	void Start () {

		EnableMainCamera();

		anim = GetComponent<Animator> ();

		anim.SetInteger (State, 0);

		if(Application.loadedLevelName.Contains("HD")){

			ExpectedEncoderInterval=6;
		}
	
	}
	string StartTheStatePreviewCoroutine="StartTheStatePreview";

	bool RecordButtonEnable=true;

	/// <summary>
	/// Shows the loading state for one second before preview begins; the caller has already
	/// disabled Record.
	/// </summary>
	IEnumerator StartTheStatePreview()
	{
		anim.SetInteger (State, 100);
		
		Loading.SetActive(true);
		
		yield return new WaitForSeconds(1);
		
		StartStatePreview();
		
		Loading.SetActive(false);
	}

	/// <summary>
	/// Silences lip sync, bird audio and animations before the one-second wait, then hands over to
	/// StartMakeVideo.
	/// </summary>
	IEnumerator StartTheMakeVideo()
	{

		anim.SetInteger (State, 100);
		
		Loading.SetActive(true);

		Character.DisableLipSync();
		Birds.audio.Stop();
		EnableAnimations(false);

		yield return new WaitForSeconds(1);

		StartMakeVideo();
		
		Loading.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	
		
		// Escape first tries to cancel work in progress. Only when nothing was cancelled does it
		// show an ad and load MainMenu.
		if(Input.GetKeyDown(KeyCode.Escape)){

			if(!StartCancel())
			{
			
				AdSystem.showAdd();
				Application.LoadLevel(MainMenu);
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{

			RaycastHit RayHit;
			
			// Only layer 9 colliders are hit. Layer 9 is also kept in the main camera's culling mask.
			bool IsCollide=Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out RayHit,Mathf.Infinity,(1<<9));
			
			if(IsCollide)
			{
				if(RayHit.transform.name==Button_Record){


					if(RecordButtonEnable){

						if(!IsStateRecording)
						{
							StartStateRecording();
						}
						else
						{

							// Disabling Record stops repeated taps from starting more preview
							// coroutines. It also marks that StartCancel has something to undo.
							RecordButtonEnable=false;



							StartCoroutine(StartTheStatePreviewCoroutine);
							
						}
					}
				}
				else if(RayHit.transform.name==Button_Cancel)
				{
					StartCancel();
				}
				else if(RayHit.transform.name==Button_Make&&!IsEncoderStarted){



					StartCoroutine(StartTheMakeVideoCoroutine);
				}
				else if(RayHit.transform.name==Button_Play){
					
					// Play does nothing until CheckEncodingStatus has reported a successful
					// encode.
					if(IsVideoEncodedSuccessfully)
					{
						
						
						string VideoOutput=ImageSeriesCreator.GetVideoOutputPath();
						
						if(VideoOutput!=null)
						{
							
							Handheld.PlayFullScreenMovie (VideoOutput, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFill);
							
						}
						else
						{
						
							ErrorMessage.gameObject.SetActive(true);
							ErrorMessage.text="Faild to start the video";
						}
						
					}
				}
				else if(RayHit.transform.name==Button_Share)
				{
					StartSharing();
				}
				else if(RayHit.transform.name==Button_FaceBook)
				{
					FaceBookController.InviteFriendsWithMessage(					"Select your character");
				}
			}
		}

		UpdateVideoMakingProgress();

		UpdateTimeOutText();

		CheckEncodingStatus();

	}
	
	public void StartSharing()
	{		
		// VideoPath is the path that ImageSeriesCreator.MakeVideo returned in StartMakeVideo.
		if(IsVideoEncodedSuccessfully)
		{
			ImageSeriesCreator.SetInformation();

			AndroidJavaClass pluginClass = AndroidJC.GetInterface();

			if(pluginClass!=null)
			{	
				pluginClass.SetStatic<string>("VideoOutput",VideoPath);
				pluginClass.CallStatic("StartShare");
			}
		}
	}
	
	void CheckEncodingStatus()
	{
		// Runs once per encode. It needs frame capture finished and the creator stopped, and
		// clearing IsVideoMaking at the end keeps it from running again.
		if(IsVideoMaking&&ImageSeriesCreator.IsOffScreenRenderingDone()&&!ImageSeriesCreator.IsRunning())
		{

			if(ImageSeriesCreator.IsEncodedSuccessfully())
			{
				
				UpdateGallery();
				
				anim.SetInteger (State, 4);
				
				IsVideoEncodedSuccessfully=true;
			}
			else
			{
				
				anim.SetInteger (State, 3);
				ErrorMessage.gameObject.SetActive(true);
				ErrorMessage.text="Faild check storage";
				
				IsVideoEncodedSuccessfully=false;
			}

			RecordingCameraRef.enabled=false;
			
			ProgressBar.SetActive(false);
			
			Progress.text=string.Empty;
			
			IsVideoMaking=false;
		}
	}	
				
	void UpdateTimeOutText()
	{
		
		if (IsStateRecording && !TimeOutEffectDone) {

			// If StateRecordingProgress returns 0.75 and RecordingInterval is 40, RTime is 30 and
			// the countdown shows 10.
			int RTime = (int)(ImageSeriesCreator.StateRecordingProgress () * MainCharacter.RecordingInterval);
			
			int TimeOutTimer = MainCharacter.RecordingInterval - RTime;
			
			// At zero the countdown stops updating and State returns to 0. The text appears only
			// once 10 or fewer seconds remain.
			if (TimeOutTimer <= 0) {
				TimeOutEffectDone = true;
				anim.SetInteger (State, 0);
				
				TimeOut.text = "0";
				
			} else if (TimeOutTimer <= 10) {

				TimeOut.gameObject.SetActive (true);
				TimeOut.text = (TimeOutTimer).ToString ();
			}
		}
		
		
	}

	void UpdateVideoMakingProgress()
	{
		
		if(IsVideoMaking)
		{
			if(ImageSeriesCreator.IsOffScreenRenderingDone())
			{
				
				// Encoding progress is estimated, not read. It starts at 80 and rises by
				// ExpectedEncoderOffset every ExpectedEncoderInterval seconds, capped at 100. With
				// 5 seconds and an offset of 1, it shows 90% after 50 seconds.
				ExpectedEncoderTimer+=Time.deltaTime;
				
				if(ExpectedEncoderTimer>=ExpectedEncoderInterval)
				{
					ExpectedEncoderTimer=0;
					ExpectedEncoderValue+=ExpectedEncoderOffset;
					
				}
				
				int encPer=ExpectedEncoderValue+OffscreenProgress;
				
				
				
				Progress.text=((encPer)>=100?100:encPer).ToString()+"%";
			}
			else
			{
				// During capture, the stored-to-captured frame ratio is scaled into 0 to 80; 120
				// of 300 frames shows 32%. The float cast keeps the division from truncating to 0.
				int OffScreenPer=(int)(((float)ImageSeriesCreator.GetCurrentStoredFramesCount()/ImageSeriesCreator.GetTotalCapturedFramesCount())*(OffscreenProgress));
				
				Progress.text=(OffScreenPer).ToString()+"%";
			}
			
			
		}
		
	}

	void EnableMainCamera()
	{

		MainCameraRef.enabled=true;

		// The main view draws layers 0 and 9. The recording setup below keeps only layer 9, the
		// button layer, and leaves the scene to RecordingCameraRef.
		MainCameraRef.cullingMask=(1<<9)|(1<<0);

		ProgressContainer.SetActive(false);
		ProgressBar.SetActive(true);

		RecordingCameraRef.enabled=false;
	}

	void EnableRecordingCamera()
	{

		MainCameraRef.enabled=true;

		MainCameraRef.cullingMask=(1<<9);

		ProgressContainer.SetActive(true);
		ProgressBar.SetActive(true);

		RecordingCameraRef.enabled=true;
	}


	/// <summary>
	/// Clears any earlier preview or encode flags, then starts sound recording through saveListener
	/// and frame recording through ImageSeriesCreator.
	/// </summary>
	void StartStateRecording()
	{
		
		EnableMainCamera();
		
		TimeOut.gameObject.SetActive(false);
		
		IsVideoMaking=false;
		
		RecordButtonEnable=true;

		IsPreview=false;
		IsRecording=false;
		IsStateRecording=true;
		
		EnableAnimations(true);
		anim.SetInteger (State, 1);
		
		saveListener.StartRecording();
		
		ImageSeriesCreator.StartStateFramesRecording();

		Character.EnableLipSync();

		Ground.SetActive(true);

	}

	/// <summary>
	/// Acts only once Record has been disabled, from the preview tap onward. It then stops the
	/// pending preview coroutine, cancels recording and restores the idle state and cameras. It
	/// returns true so that Escape stays on this screen.
	/// </summary>
	bool StartCancel()
	{
		if(!RecordButtonEnable)
		{
			StopCoroutine(StartTheStatePreviewCoroutine);
			
			TimeOutEffectDone = false;

			AdSystem.showAdd();
			
			Loading.SetActive(false);
			
			saveListener.StopPlayingRecordedSound();
			
			ImageSeriesCreator.CancelRecording();
			
			IsVideoEncodedSuccessfully=false;
			IsEncoderStarted=false;
			TimeOut.gameObject.SetActive(false);

			IsEncoderStarted=false;

			IsVideoMaking=false;
			
			IsPreview=false;
			IsRecording=false;
			IsStateRecording=false;
			
			RecordButtonEnable=true;

			EnableAnimations(true);

			ExpectedEncoderValue=0;
			ExpectedEncoderTimer=0;
			
			Character.EnableLipSync();

			Ground.SetActive(true);
			
			ErrorMessage.gameObject.SetActive(false);
			
			anim.SetInteger (State, 0);
			EnableMainCamera();

			Birds.audio.Stop();
			
			SetVisibility(Birds,false);
			
			return true;
		}

		return false;
	}

	void StartMakeVideo()
	{
		
		// Runs once, after a preview has set IsVideoMaking. The recording camera then shows the
		// scene while ImageSeriesCreator encodes, and the returned path is kept for sharing.
		if(IsVideoMaking&&!IsEncoderStarted)
		{
			EnableRecordingCamera();
			
			TimeOut.gameObject.SetActive(false);
			
			EnableAnimations(false);
			
			Character.DisableLipSync();

			VideoPath=ImageSeriesCreator.MakeVideo();

			Ground.SetActive(false);

			anim.SetInteger (State, 3);

			IsEncoderStarted=true;
			
			saveListener.StopPlayingRecordedSound();
			saveListener.Clean();

		}
	}
	

	void StartStatePreview()
	{
		// Moves from recording to preview. saveListener finishes the audio and file, and the
		// captured frames start playing back. IsVideoMaking is set so that Make and the progress
		// updates can run.
		if(IsStateRecording)
		{

			AdSystem.showAdd();
			EnableMainCamera();
			
			TimeOut.gameObject.SetActive(false);
			
			IsVideoMaking=true;
			RecordButtonEnable=false;
			
			IsStateRecording=false;
			IsPreview=true;
			
			anim.SetInteger (State, 2);

			Debug.Log(" state preivew 1");
			
			saveListener.StopRecordingAndMakeRecordingAudioAndFile();

			Debug.Log(" state preivew 2");
			
			EnableAnimations(false);
			
			Character.DisableLipSync();

			ImageSeriesCreator.StartFramesPreview();

			Ground.audio.Stop();

			Ground.SetActive(false);

			Birds.audio.Stop();
			
			SetVisibility(Birds,false);
		}
		
	}
	

	void EnableAnimations(bool Enable)
	{
		
		foreach(Animator anim in Animations)
			anim.enabled=Enable;
		
		
	}
	
	/// <summary>
	/// Hides a whole hierarchy by toggling every child renderer, while its objects and scripts stay
	/// active.
	/// </summary>
	void SetVisibility(GameObject Target,bool Enable)
	{	
		foreach(Renderer r in Target.GetComponentsInChildren<Renderer>())
			r.enabled=Enable;
	}
	
	void UpdateGallery()
	{
		
		AndroidJavaClass pluginClass = AndroidJC.GetInterface();
		
		if(pluginClass!=null)
		{
			pluginClass.CallStatic("publishScan");
		}
	}

	void OnGUItemp()
	{
		GUI.Button (new Rect (0, 300, 500, 200),"path: "+VideoPath);
	}
}
