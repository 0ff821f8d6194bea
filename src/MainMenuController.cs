/*
 * Drives a main menu in which world options sit around this object, which the player spins about
 * its Y axis by dragging, and in which taps on layer-8 colliders pick worlds or settings. While
 * the pointer is held, the carousel follows the drag and FixedUpdate measures a fling speed. On
 * release that speed decays, then the carousel creeps at a fixed slow speed to the nearest slot
 * and snaps, and the option nearest RestingPosition gets its effect started. Taps are told apart
 * from drags by how far the pointer moves, and are matched to object names by substring. Sound,
 * music, graphics and vibration settings are kept in PlayerPrefs and reapplied at start, most
 * buttons act only after their click sound ends, and an unlocked world's scene loads once the
 * camera and Nova animations finish.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Page opened by the matching button once its click sound has finished.
    /// </summary>
    private static string FaceBookPage = "https://www.facebook.com/pages/Raldatro/000000000000000";
    /// <summary>
    /// Substrings looked for in the tapped collider's name; World must also be the prefix of a
    /// world's name, followed by its number.
    /// </summary>
    public static string World = "World";
    public static string SoundButton = "SoundButton";
    public static string HDGraphics = "HighQuality";
    public static string NormalGraphics = "LowQuality";
    public static string MediumGraphics = "MediumQuality";
    public static string RateMeButton = "RateMeButton";
    public static string FaceBookPageButton = "FaceBook";
    public static string TwitterPageButton = "Twitter";
    public static string ChallengButton = "ChallengButton";
    public static string MusicButton = "MusicButton";
    public static string RemoveAddButton = "RemoveAddButton";
    public static string MoreLevelsButton = "MoreLevelsButton";
    public static string VibrationButton = "VibrationButton";
    /// <summary>
    /// PlayerPrefs keys; a missing sound, music or vibration key reads as 1 (on), and a missing
    /// graphics key reads as QualityNormalLevel.
    /// </summary>
    public static string SoundSettingsKey = "SoundSettings";
    public static string MusicSettingsKey = "MusicSettings";
    /// <summary>
    /// Written by SwitchAudio and SwitchMusic: the music state while sound is on, otherwise 0.
    /// </summary>
    public static string MusicSettingsKeyEffect = "MusicSettingEffect";
    public static string GraphicsSettingsKey = "GraphicsSettings";
    public static string VibrationSettingsKey = "VibratonSettings";

    private InputSettingsController InputController1;
    private InputSettingsController InputController2;

    

    /// <summary>
    /// Quality indexes passed to QualitySettings.SetQualityLevel, and used by
    /// SetSelectedQualityLevel to choose which check mark shows.
    /// </summary>
    private const int QualityNormalLevel =0;
    private const int QualityMediumLevel =1;
    private const int QualityHighLevel =2;

    public Texture2D CursorTexture;
    /// <summary>
    /// Options placed around the carousel; the length sets the snap step of 360 / Length degrees,
    /// and each entry needs the child objects named below.
    /// </summary>
    public GameObject[] WorldsOptions;

    /// <summary>
    /// Set half a second after Start, so Escape cannot quit before then.
    /// </summary>
    private bool EnableEscape;

   

    /// <summary>
    /// Progress bar images ordered from empty to full; the last entry is the full bar.
    /// </summary>
    public Texture[] ScoresTextures;

    /// <summary>
    /// Names of child objects looked up under each world option.
    /// </summary>
    private string WorldScores ="Scores";
    private string Lock = "Locked";
    private string RequiredScoresBar = "RequiredScoresBar";
    private string LockedBackground = "LockedBackground";
    private string UnLockedBackground = "UnLockedBackground";

    /// <summary>
    /// Used when the longer number in the score text has at least DigitsCount digits, otherwise the
    /// short size is used.
    /// </summary>
    private int FontSizeForLongTextLength=68;
    private int FontSizeForShortTextLength=85;

    private int DigitsCount = 5;
 
    
    /// <summary>
    /// Must match WorldsLevelsController.WorldsLevelsCount.Length, and WorldsOptions needs at least
    /// this many entries.
    /// </summary>
    public int WorldsCount = 7;
    private int ScreenHeight;
    private int ScreenWidth;

    /// <summary>
    /// Averaged drag distance per step that gives full fling speed; Start and UpdateMaxSpan replace
    /// it with 5% of the screen dpi.
    /// </summary>
    private float MaxSpanDistance = 6f;
    /// <summary>
    /// Rotation speeds below are in degrees per second.
    /// </summary>
    private float MaxRotationSpeed  = 200f;
    private float MaxUpRotationSpeed = 400f;
	/// <summary>
	/// After release, the fling slows by a deceleration that starts at SubtractionSpeed and grows
	/// by SubtractionSpeedAcceleration each second.
	/// </summary>
	private float SubtractionSpeed = 5f;
	private float 	SubtractionSpeedAcceleration = 30f;
	/// <summary>
	/// Scale the horizontal mouse axis when measuring fling speed (Up) and when dragging directly
	/// (Down).
	/// </summary>
	private float 	XMobileUpSpeedDampingFactor = 0.3f;
	private float 	XMobileDownSpeedDampingFactor =0.2f;
    /// <summary>
    /// Fling speed at or below which snapping starts; also the fixed speed of the final creep to
    /// the slot.
    /// </summary>
    private float MinRotationSpeed = 20;
	/// <summary>
	/// Degrees from the target at which the carousel is snapped exactly and stopped.
	/// </summary>
	private float MinMatchingAngle = 1f;
    private float OffsetAngle;
	private float HalfOffsetAngle;
	private float TargetAngle;
	

	/// <summary>
	/// Running average of drag distance, in which each new sample weighs half.
	/// </summary>
	private float AverageMoveDistance = 0f;
	
	/// <summary>
	/// Counts of drag samples in each direction since the press; the majority sets the fling
	/// direction.
	/// </summary>
	private int PositiveSignCount=0;
	private int NegativeSignCount=0;

    private float RotationSpeed = 0f;
	private float ActualSubtractionSpeed =0f;
    private float UpRotationSpeed = 0f;
    private float  PreviousX=0f;
    /// <summary>
    /// True from a press until the carousel has snapped to a slot; rotation only runs while it is
    /// set.
    /// </summary>
    private bool StartMove =false;
    /// <summary>
    /// True after release, when the fling phase replaces direct dragging and FixedUpdate stops
    /// measuring.
    /// </summary>
    private bool MouseUp =false;
	private float DistanceFactor;
	private Vector3 PreviousMousePosition;
	private float TargetRestingAngle;
    /// <summary>
    /// Set once the resting slot is chosen, so deceleration stops and the target is not picked
    /// again.
    /// </summary>
    private bool StopSubtraction = false;
    private int counter =0;
    /// <summary>
    /// Makes the first drag frame after a press use zero movement.
    /// </summary>
    private bool MouseDown = false;

    private int touchcount = 0;
    
    /// <summary>
    /// Buttons whose action waits in ProcessButtonSelection until the click sound has ended.
    /// </summary>
    enum Button
    {
        FaceBook,Twitter,
        HDGraphics,NormalGraphics,MediumGraphics,RemoveAdd,
        RateMe,Vibration
    };

    private Button ClickedButton;

    private bool IsButtonSelected=false;

    public Renderer VibrationOnRenderer;
    public Renderer VibrationOffRenderer;

    public GameObject VibrationButtonRef;
    
    public Renderer HDCheckRendere;
    public Renderer NoramlCheckRendere;
    public Renderer MediumCheckRendere;

   

    /// <summary>
    /// Screen position of the press, and the radius in pixels beyond which the press stops counting
    /// as a tap.
    /// </summary>
    private Vector3 DownPosition;
    private float TouchArea;
    private bool IsPressed = false;

    /// <summary>
    /// Once set, input is ignored and only ProcessSelectionEffect runs until the scene loads.
    /// </summary>
    private bool IsWorldSelected = false;

    /// <summary>
    /// Scene name to load; it is the tapped world object's name.
    /// </summary>
    private string SelectedWorldName;

    public GameObject NovaRef;

    /// <summary>
    /// Point that a world option must be within one unit of to have its effect started.
    /// </summary>
    public Transform RestingPosition;

	public GameObject LockedParticleSystem;

    void Start()
    {

        // Only logged; startup goes on even when the counts differ.
        if (WorldsCount != WorldsLevelsController.WorldsLevelsCount.Length)
        {
            Debug.LogError("(WorldsOptions) not equal to worlds count in (WorldsContainedLevels) ");
        }
 
        // Example: 8 options give a 45 degree step between slots.
        OffsetAngle = 360f / WorldsOptions.Length;
		HalfOffsetAngle = OffsetAngle / 2f ;

        PreviousMousePosition = Input.mousePosition;

		// Keeps 6 when the platform reports no dpi; a dpi of 160 gives 8.
		if (Screen.dpi > 0) {
			MaxSpanDistance = Screen.dpi * 0.05f;
		}

        // Example: a dpi of 160 gives a 32 pixel tap radius; an unknown dpi gives 32.
        TouchArea= Screen.dpi > 0 ? Screen.dpi * 0.2f : 32;


      

        UpdateLockedWorlds();


	
       
           // Reapplies stored settings; SetVibration receives the stored value, so nothing
           // vibrates here.
           DefaultInitializations();

           StartCoroutine(EnableEscapeCoroutine());

		
        InputController1 = new InputSettingsController();
        InputController2 = new InputSettingsController();

        
    }

    IEnumerator EnableEscapeCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        EnableEscape = true;
        

    }

    /// <summary>
    /// Only mutes: the volume is set to 0 when sound is stored as off and is left alone otherwise.
    /// </summary>
    public static void UpdateAudioSettings()
    {
		if (PlayerPrefs.GetInt(SoundSettingsKey, 1) != 1)
        {
            AudioListener.volume = 0;
        }
    }

    /// <summary>
    /// Needs an object tagged GameManagerTag that has an AudioSource; it only disables the source
    /// and never enables it.
    /// </summary>
    public static void UpdateMusicSettings()
    {
		if (PlayerPrefs.GetInt(MusicSettingsKey, 1) != 1)
        {
			GameObject.FindGameObjectWithTag(Tags.GameManagerTag).audio.enabled = false;
        }
    }


    private void DefaultInitializations()
    {
        if (PlayerPrefs.GetInt(SoundSettingsKey, 1) != 1)
        {
            AudioListener.volume = 0;
        }
		if(PlayerPrefs.GetInt(MusicSettingsKey, 1) != 1){
			GameObject.FindGameObjectWithTag(Tags.GameManagerTag).audio.enabled = false;
		}
		
        SetSelectedQualityLevel(PlayerPrefs.GetInt(GraphicsSettingsKey, QualityNormalLevel));

		SetVibration(PlayerPrefs.GetInt(VibrationSettingsKey, 1) == 1);

    }


    /// <summary>
    /// Fills in each world option's progress bar, score text and lock visuals from
    /// WorldsLevelsController.
    /// </summary>
    private void UpdateLockedWorlds()
    {
        for (int i = 0; i < WorldsCount; i++)
        {

            // World numbers passed to WorldsLevelsController start at 1.
            int CurrentWorldIndex = i + 1;
			
            int AchievedScores = WorldsLevelsController.GetAchievedWorldScores(CurrentWorldIndex);
            int RequiredScores = WorldsLevelsController.GetWorldRequiredScores(CurrentWorldIndex);
            bool IsLocked = WorldsLevelsController.IsWorldLocked(CurrentWorldIndex);

            int TextureIndex = 0;
            // A world with no required score has its bar and score text hidden.
            if (RequiredScores == 0)
            {
                TextureIndex = ScoresTextures.Length - 1;
				WorldsOptions[i].transform.Find(RequiredScoresBar).renderer.enabled = false;
				WorldsOptions[i].transform.Find(WorldScores).renderer.enabled = false;
            }
            else
            {
                // Example: 30 of 80 with 5 textures gives a ratio of 0.375, and 0.375 × 4 = 1.5
                // truncates to index 1; reaching the requirement gives index 4.
                float ScoresRatio = 1f * AchievedScores / RequiredScores;
                ScoresRatio = ScoresRatio >= 1 ? 1 : ScoresRatio;
                TextureIndex = (int)(ScoresRatio * (ScoresTextures.Length - 1));
                TextureIndex = TextureIndex >= ScoresTextures.Length - 1 ? ScoresTextures.Length - 1 : TextureIndex;
                TextureIndex = TextureIndex <= 0 ? 0 : TextureIndex;

                (WorldsOptions[i].transform.Find(RequiredScoresBar)).renderer.material.mainTexture = ScoresTextures[TextureIndex];

                TextMesh ScoresText = WorldsOptions[i].transform.Find(WorldScores).GetComponent<TextMesh>();

                ScoresText.text = AchievedScores.ToString() + "/" + RequiredScores;
                   
                
                // Example: "12345/20000" has 5 digits, which reaches DigitsCount, so the font size
                // is 68; "300/800" gets 85.
                int MaxTextLength = AchievedScores.ToString().Length >= RequiredScores.ToString().Length ? AchievedScores.ToString().Length : RequiredScores.ToString().Length;
				ScoresText.fontSize= MaxTextLength >= DigitsCount ? FontSizeForLongTextLength:FontSizeForShortTextLength;
            }

			
			
			
			// Locked worlds show the lock and the locked background, and unlocked worlds show only
			// the unlocked background.
			WorldsOptions[i].transform.Find(Lock).renderer.enabled=IsLocked;
			(WorldsOptions[i].transform.Find(LockedBackground)).renderer.enabled =IsLocked;
			(WorldsOptions[i].transform.Find(UnLockedBackground)).renderer.enabled =!IsLocked;

			
        }
    }

    /// <summary>
    /// ScreenHeight starts at 0, so the first call always recomputes; after that it recomputes only
    /// when the height changes. With no dpi reading the span falls back to 10 instead of Start's 6.
    /// </summary>
    private void UpdateMaxSpan()
    {

        if (Screen.height != ScreenHeight)
        {
           ScreenHeight = Screen.height;
            if (Screen.width >= Screen.height)
            {
				MaxSpanDistance = Screen.dpi > 0? Screen.dpi * 0.05f:10;
            }
            else
            {
				MaxSpanDistance = Screen.dpi > 0? Screen.dpi * 0.05f:10;
            }

        }
    }


    void Update()
    {




        

        // The Escape key quits only after EnableEscapeCoroutine has set EnableEscape.
        if ( Input.GetKeyDown(KeyCode.Escape) && EnableEscape)
        {
            Application.Quit();
        }
		
		WorldsLevelsController.DebugKeys();

        

        // Rotation runs before selection, and both read the same press and release of this frame.
        if (!IsWorldSelected)
        {
            ProcessRotationFromInput();
            ProcessSelection();
        }
        ProcessSelectionEffect();

       
       
    }


    public void FixedUpdate()
    {
        
        
        // The cursor is hidden again every physics step.
        Screen.showCursor = false;
        // Fling speed is measured only while the pointer is held.
        if (!MouseUp)
        {
            UpdateMaxSpan();
            UpdateUpRotationSpeed();
        }
       
        
        // Runs every step, but acts only when a button is pending and the click sound has stopped.
        ProcessButtonSelection();

  
    }

    /// <summary>
    /// Example: with MaxSpanDistance 8, an average of 4 gives a factor of 0.5 and a fling of 200
    /// degrees per second in the majority direction.
    /// </summary>
    private void UpdateUpRotationSpeed()
    {
        float xDiff = -Input.GetAxis("Mouse X") * XMobileUpSpeedDampingFactor;


         AverageMoveDistance =(AverageMoveDistance + Mathf.Abs(xDiff))/2;


        DistanceFactor = AverageMoveDistance / MaxSpanDistance;
        DistanceFactor = DistanceFactor >= 1 ? 1 : DistanceFactor;
        // A zero sample counts in both directions.
        PositiveSignCount += xDiff >= 0 ? 1 : 0;
        NegativeSignCount += xDiff <= 0 ? 1 : 0;


        UpRotationSpeed =DistanceFactor * (MaxUpRotationSpeed * (PositiveSignCount >= NegativeSignCount ?1 : -1));
    }


    /// <summary>
    /// While the pointer is held, the carousel follows the drag. After release, the fling decays to
    /// MinRotationSpeed, a slot is chosen once, and the carousel creeps to it at that speed and
    /// snaps.
    /// </summary>
    private void ProcessRotationFromInput()
    {
        
        // A release is checked before a press, so only one of them is handled per frame.
        if (Input.GetMouseButtonUp(0))
		{
            StopFacingMenuEffect();
            MouseUp = true;
        }

        else if (Input.GetMouseButtonDown(0))
        {
            
            // A press restarts motion from a clean state and stops any running option effects.
            ResetState();

            StopFacingMenuEffect();
            MouseDown = true;
        }

        if (StartMove)
        {
            if (MouseUp)
            {
                if (!StopSubtraction)
                {
					ActualSubtractionSpeed += SubtractionSpeedAcceleration*Time.deltaTime;
                    // The deceleration pulls the speed toward zero from either sign.
                    UpRotationSpeed +=  -Mathf.Sign(UpRotationSpeed)*ActualSubtractionSpeed*Time.deltaTime  ;
                }
               
			   if (Mathf.Abs(UpRotationSpeed) <= MinRotationSpeed)
			   {
                    if (!StopSubtraction)
					{
                       // Example with a 45 degree step and y = 100: the past slot is 90 and the
                       // future slot is 135, d1 = 35 and d2 = 10, so the target is 90 and the
                       // speed is -20.
                       float FutureAngle =( (int)(transform.rotation.eulerAngles.y / OffsetAngle) + 1) * OffsetAngle;
                       float PastAngle = ((int)(transform.rotation.eulerAngles.y / OffsetAngle)) * OffsetAngle;
                       float d1 = DeltaAngle(transform.rotation.eulerAngles.y ,FutureAngle);
                       float d2 =  DeltaAngle(transform.rotation.eulerAngles.y , PastAngle);

                       

                        // On a tie the carousel moves forward to the next slot.
                        if (d1 <= d2)
                        {
                            TargetRestingAngle = FutureAngle;
                            UpRotationSpeed = Mathf.Abs(MinRotationSpeed);
                        }
                        else
                        {
                            TargetRestingAngle =  (PastAngle);
                            UpRotationSpeed = -Mathf.Abs(MinRotationSpeed);
                        }

                     
                       
					   
					}
                    // Once within MinMatchingAngle, the rotation is set exactly to the slot and
                    // StartMove clears, which ends all rotation until the next press.
                    if (Mathf.Abs( Mathf.DeltaAngle(TargetRestingAngle , transform.rotation.eulerAngles.y)) <= MinMatchingAngle)
					{
					    transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x,TargetRestingAngle, transform.rotation.eulerAngles.z );
						StartMove=false;
					    UpRotationSpeed =0;
                        StartFacingMenuEffect();
					}
                    // Set even before the target is reached, so the target and the creep speed
                    // stay fixed on later frames.
                    StopSubtraction = true;
                   
					
				   	
			   }
                transform.Rotate(new Vector3(0, UpRotationSpeed * Time.deltaTime, 0));

           }
       else
        {
            float xDiff = 0;

            // The first frame after a press rotates by zero, so the press itself adds no movement.
            if (MouseDown)
            {
                MouseDown = false;
                xDiff = 0;
            }
            else
            {
                xDiff = -Input.GetAxis("Mouse X") * XMobileDownSpeedDampingFactor;
            }
                   
            // Direct drag: the rotation this frame is proportional to the damped horizontal axis.
            RotationSpeed = MaxRotationSpeed * Time.deltaTime * xDiff;
                transform.Rotate(new Vector3(0, RotationSpeed , 0));
            

       }
        }
        

    }

    /// <summary>
    /// Restarts the effects on every world option after a sound or music change.
    /// </summary>
    private void RefreshAllEffects()
    {

        foreach (GameObject World in WorldsOptions)
        {
            World.BroadcastMessage("StartEffect", SendMessageOptions.DontRequireReceiver);

        }
    }

    /// <summary>
    /// Picks the option closest to RestingPosition; with no options, or none within one unit,
    /// nothing starts.
    /// </summary>
    private void StartFacingMenuEffect()
    {
        float MaxStartEffectDistance = 1;
        float MinDistance = Mathf.Infinity;
        GameObject OptionToEnable =null;

        foreach (GameObject World in WorldsOptions)
        {
            float WorldDistance =Vector3.Distance(World.transform.position, RestingPosition.transform.position);

            if (WorldDistance < MinDistance)
            {
                MinDistance = WorldDistance;
                OptionToEnable = World;
            }

        }


        if (MinDistance <= MaxStartEffectDistance)
        {
            // DontRequireReceiver lets children that have no StartEffect handler be skipped
            // without error.
            OptionToEnable.BroadcastMessage("StartEffect", SendMessageOptions.DontRequireReceiver);
        }

      
    }

    private void StopFacingMenuEffect()
    {
        foreach (GameObject World in WorldsOptions)
        {
            World.BroadcastMessage("StopEffect", SendMessageOptions.DontRequireReceiver);

        }

    }

    private float Moduls(float Value, float M)
    {
        return Value - ((int)(Value / M));
    }

    /// <summary>
    /// Compares magnitudes, so for the non-negative Euler angles it is |a - b|; for -30 and 10 it
    /// gives 20.
    /// </summary>
    private float AbsoluteDiff(float Value1, float Value2)
    {
        float abs1 = Mathf.Abs(Value1);
        float abs2 = Mathf.Abs(Value2);
        if (abs1 >= abs2)
        {
            return Mathf.Abs(abs1 - abs2);
        }

        return Mathf.Abs(abs2 - abs1);
           

        
    }

    /// <summary>
    /// Returns the shorter way around for angles in [0, 360). Two angles on the same side of 180
    /// give their plain difference; otherwise, for 350 and 10, the difference is 340, so 360 - 340
    /// = 20 is returned.
    /// </summary>
    private float DeltaAngle(float Angle1, float Angle2)
    {

        if ((Angle1 >= 0 && Angle1 <= 180) && (Angle2 >= 0 && Angle2 <= 180))
        {
            return AbsoluteDiff(Angle1, Angle2);
        }

         if ((Angle1 > 180 && Angle1<360) && (Angle2 > 180 && Angle2<360))
        {
            return AbsoluteDiff(Angle1, Angle2);
        }


         float diff = AbsoluteDiff(Angle1, Angle2);

         return diff <= 360 - diff ? diff : 360 - diff;

    }

   

    /// <summary>
    /// Called on each press: it restarts deceleration at SubtractionSpeed, clears the direction
    /// counts and the drag average, and starts a new drag.
    /// </summary>
    private void ResetState()
    {
        ActualSubtractionSpeed =SubtractionSpeed;
            RotationSpeed=0;
            UpRotationSpeed = 0;


            PositiveSignCount = NegativeSignCount = 0;
            MouseUp = false;
            StartMove = true;
           

            AverageMoveDistance= 0;

            StopSubtraction =false;
    }

    /// <summary>
    /// Marks a button as pending; ProcessButtonSelection runs its action after this sound ends.
    /// </summary>
    private void PlayButtonSound()
    {
        IsButtonSelected = true;
        audio.Play();


    }


    private void processRemoveAddPayment()
    {
        Application.OpenURL(PremiumController.AndroidPaidLink);
    }



    private void processRateMe()
    {

        // The paid or free store link is chosen by IsPaid.isPaid.
        if (IsPaid.isPaid)
        {
            Application.OpenURL(PremiumController.AndroidPaidLink);
        }
        else
        {
            Application.OpenURL(PremiumController.AndroidFreeLink);
        }
       


    }


    private void ProcessButtonSelection()
    {

        // IsButtonSelected is cleared after one action, so each tap runs its action once.
        if (IsButtonSelected && !audio.isPlaying)
        {
            switch (ClickedButton)
            {
                case Button.FaceBook:
                    Application.OpenURL(FaceBookPage);
                    break;
                case Button.Twitter:
                    Application.OpenURL("https://twitter.com/raldatro");
                    break;
                case Button.RemoveAdd:
                    processRemoveAddPayment();
                    break;
                case Button.RateMe:
                    processRateMe();
                    break;
                case Button.Vibration:
                    // Flips the stored vibration setting.
                    SetVibration(PlayerPrefs.GetInt(VibrationSettingsKey, 1) !=1);
                    break;
                case Button.HDGraphics:
                    SetSelectedQualityLevel(QualityHighLevel);
                    break;
                case Button.NormalGraphics:
                    SetSelectedQualityLevel(QualityNormalLevel);
                    QualitySettings.SetQualityLevel(QualityNormalLevel);
                    break;
                case Button.MediumGraphics:
                    SetSelectedQualityLevel(QualityMediumLevel);
                    break;



                
            }
            IsButtonSelected = false;
            
        }


    }

    /// <summary>
    /// Stores and applies the level. Only levels 0 to 2 change the check marks; any other level is
    /// stored and applied with the marks left unchanged.
    /// </summary>
    private void SetSelectedQualityLevel(int NewLevel)
    {
        PlayerPrefs.SetInt(GraphicsSettingsKey, NewLevel);
        QualitySettings.SetQualityLevel(NewLevel);
        switch (NewLevel)
        {
            case QualityNormalLevel:
                NoramlCheckRendere.enabled = true;
                HDCheckRendere.enabled = false;
                MediumCheckRendere.enabled = false;
                break;
            case QualityMediumLevel:
                NoramlCheckRendere.enabled = false;
                HDCheckRendere.enabled = false;
                MediumCheckRendere.enabled = true;
                break;
            case QualityHighLevel:
                NoramlCheckRendere.enabled = false;
                HDCheckRendere.enabled = true;
                MediumCheckRendere.enabled = false;
                break;
        }
    }


    /// <summary>
    /// Vibrates only when the setting actually changes, and then shows the matching on or off icon.
    /// </summary>
    private void SetVibration(bool IsOn)
    {
        bool OldValue = PlayerPrefs.GetInt(VibrationSettingsKey, 1) == 1;
        PlayerPrefs.SetInt(VibrationSettingsKey, IsOn ? 1 : 0);

        if (IsOn != OldValue)
        {
            SettingsController.Vibrate();
        }
        if (IsOn)
        {
            VibrationOnRenderer.enabled = true;
            VibrationOffRenderer.enabled = false;
        }
        else
        {
            VibrationOnRenderer.enabled = false;
            VibrationOffRenderer.enabled = true;
        }
    }


    /// <summary>
    /// A press stays a tap until the pointer moves farther than TouchArea from DownPosition; after
    /// that it stays cleared until the next press.
    /// </summary>
    private bool IsClick()
    {
       
        if (IsPressed && Vector3.Distance(DownPosition,Input.mousePosition) > TouchArea)
        {

            IsPressed = false;
        }
       

        return IsPressed;

     
    }

    /// <summary>
    /// On a release that is still a tap, casts a ray through the pointer and acts on the first name
    /// substring that matches, in the order written.
    /// </summary>
    private void ProcessSelection()
    {
        if (Input.GetMouseButtonDown(0) )
        {
            DownPosition = Input.mousePosition;
            IsPressed=true;
        }
        bool IsMouseClicked= IsClick();

        if(Input.GetMouseButtonUp(0) && IsMouseClicked)
        {
         
        

                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // Only colliders on layer 8 are hit.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 8))
                {
                    string name = hit.transform.name;
                    if (name.IndexOf(World) >= 0)
                    {
                        // Relies on the name being World followed by an integer; int.Parse throws
                        // on any other suffix.
                        if (WorldsLevelsController.IsWorldLocked(int.Parse(name.Substring(World.Length))))
                        {
                            SettingsController.Vibrate();
							Instantiate(LockedParticleSystem, hit.point, Quaternion.identity);
                        }
                        else
                        {
                            // The scene load waits for the camera and Nova animations, which are
                            // checked in ProcessSelectionEffect.
                            SelectedWorldName = hit.transform.name;
                            IsWorldSelected = true;
                            Camera.main.animation.Play();
                            NovaRef.animation.Play();
                            audio.Play();
                        }
        			}


                    
                    else if (name.IndexOf(SoundButton) >= 0)
                    {
                        // Sound and music toggles apply at once, with no deferred click sound.
                        SwitchAudio();

                    }
			
               else if (name.IndexOf(MusicButton) >= 0)
	        {
              SwitchMusic();

             }

                    else if (name.IndexOf(HDGraphics) >= 0)
                    {
                        // These buttons record which one was hit and defer their action until the
                        // click sound ends.
                        PlayButtonSound();
                        ClickedButton = Button.HDGraphics;
                    }

                    else if (name.IndexOf(NormalGraphics) >= 0)
                    {
                        PlayButtonSound();
                        ClickedButton = Button.NormalGraphics;
                    }

                    else if (name.IndexOf(MediumGraphics) >= 0)
                    {
                        PlayButtonSound();
                        ClickedButton = Button.MediumGraphics;
                    }

                    else if (name.IndexOf(RateMeButton) >= 0)
                    {
                        PlayButtonSound();
                        ClickedButton = Button.RateMe;
                    }

                    else if (name.IndexOf(FaceBookPageButton) >= 0)
                    {
                        PlayButtonSound();
                        ClickedButton = Button.FaceBook;
                    }

                    else if (name.IndexOf(TwitterPageButton) >= 0)
                    {
                        PlayButtonSound();
                        ClickedButton = Button.Twitter;
                    }
                    else if (name.IndexOf(ChallengButton) >= 0)
                    {
                    }
                    else if (name.IndexOf(RemoveAddButton) >= 0)
                    {
                        PlayButtonSound();
                        ClickedButton = Button.RemoveAdd;
                    }
                    else if (name.IndexOf(VibrationButton) >= 0)
                    {
                        PlayButtonSound();
                     
                        ClickedButton = Button.Vibration;
                    }
					
                }

            
         }
    }

    /// <summary>
    /// Toggles the listener volume between 0 and 1 and stores it; the music effect key copies the
    /// music setting when sound turns on and is 0 when it turns off.
    /// </summary>
    private void SwitchAudio( )
    {


        
            bool NewValue = PlayerPrefs.GetInt(SoundSettingsKey, 1) != 1;
            AudioListener.volume = NewValue ? 1 : 0;
            PlayerPrefs.SetInt(SoundSettingsKey, NewValue ? 1 : 0);
            PlayerPrefs.SetInt(MusicSettingsKeyEffect, NewValue ? PlayerPrefs.GetInt(MusicSettingsKey,1) : 0);
            RefreshAllEffects();
        }
        

   

    /// <summary>
    /// Does nothing while sound is off; otherwise it toggles the GameManager audio source and
    /// stores the result in both music keys.
    /// </summary>
    private void SwitchMusic()
    {
		if (PlayerPrefs.GetInt(SoundSettingsKey, 1) == 1) {
						
		
		    bool NewValue = PlayerPrefs.GetInt(MusicSettingsKey, 1) != 1;
			GameObject.FindGameObjectWithTag(Tags.GameManagerTag).audio.enabled = NewValue;
		    PlayerPrefs.SetInt(MusicSettingsKey, NewValue ? 1 : 0);
            PlayerPrefs.SetInt(MusicSettingsKeyEffect, NewValue ? 1 : 0);
            RefreshAllEffects();
		}
       
		
    }

    private void ProcessSelectionEffect()
    {
        if (IsWorldSelected)
        {
            // The world's scene loads only after both the Nova and camera animations have stopped.
            if (!NovaRef.animation.isPlaying && !Camera.main.animation.isPlaying)
            {
                Application.LoadLevel(SelectedWorldName);
            }
        }
    }



	public void OnGUI()
	{
		WorldsLevelsController.DebugKeysOnGUI();
	}

}
