/*
 * Shows the end-of-level results screen or the pause menu. It fixes itself in front of the main
 * camera, reads the level's values from GameManagerController, counts the shown numbers up, and
 * then fills in the achieved and required percentages. Clicks on layer-8 colliders play a button's
 * animation, and the matching action runs once that animation and the menu sound are over. Escape
 * or a click on the outside area starts the destruction animation. When that ends, the menu is
 * destroyed, a chakram is requested and paused catapults resume. Other code must call
 * Set_Level_World_ID; until then the next level counts as locked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
public class NextLevelMenuController : MonoBehaviour
{
    /// <summary>
    /// Clicked collider names are compared against these strings, so each menu button object must
    /// be named exactly as its constant.
    /// </summary>
    public const string Refresh = "Refresh";
    public const string FaceBook = "FaceBook";
    public const string Home = "Home";
    public const string NextLevel = "NextLevel";
    public const string MainMenu = "MainMenu";
    public const string OutSideArea = "OutSideArea";
    /// <summary>
    /// Local position the menu takes after Start parents it to the main camera.
    /// </summary>
    public Vector3 CameraLocalOffset;
    /// <summary>
    /// Only when set does the menu pause catapults when it opens and resume them when it is
    /// dismissed.
    /// </summary>
    public bool IsPauseMenu;
    /// <summary>
    /// Set after the 0.4 s delay in PlayCounterSound; while true, every Update calls
    /// ProcessResults.
    /// </summary>
    private bool StartCalculating = false;
    private GameManagerController GameManager;
    /// <summary>
    /// Set when an animated button is clicked; Update then waits for the button animation and the
    /// menu sound to finish before acting.
    /// </summary>
    private bool PlayEffect = false;
    /// <summary>
    /// Kept as a field, not a local, so the frames after a click can still read which collider was
    /// pressed.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Guards the end of dismissal so catapults are re-enabled at most once.
    /// </summary>
    private bool IsCataPult = false;
    /// <summary>
    /// Selects results-screen behaviour in Start: any pause menu is removed and the score count
    /// starts.
    /// </summary>
    public bool NextLevelMenu = false;
    public GameObject RemainsCounterRef;
    public GameObject RemainsCounterEffectRef;
    public GameObject ScoresRef;
    public GameObject ScoresEffectRef;
    public GameObject TotalScoresRef;
    public GameObject PenaltyRef;
    public GameObject PenaltyEffectRef;
    /// <summary>
    /// Running values shown on screen; each ProcessResults tick adds 50 to all four.
    /// </summary>
    private int RemainChakramsCounter = 0;
    private int ScoresCounter = 0;
    private int TotalScoresCounter = 0;
    private int LevelPenaltyCounter = 0;
    /// <summary>
    /// Targets read once from the game manager in Start.
    /// </summary>
    private int LevelRemainChakrams;
    private int LevelScores;
    private int LevelTotalScores;
    private int LevelPenalty;
    private int ChakramScore = 200;
    private float ResultsEffectsTimer = 0.0f;
    private bool RemainAnimationPlayed = false;
    private bool ScoresAnimationPlayed = false;
    private bool PenaltyAnimationPlayed = false;
    private int WorldNumber;
    private int LevelNumber;
    private string NextLevelId;
    private bool TouchOutSide;
    public String DestructionAnimation = "Destruction";
    /// <summary>
    /// Set once dismissal begins; it blocks a second dismissal and makes Update wait for the
    /// destruction animation and sound to end.
    /// </summary>
    private bool StartDestruction = false;
    /// <summary>
    /// Set from outside through SetNewRecordAccomplished and read only when counting finishes.
    /// </summary>
    private bool IsNewRecord = false;
    public ParticleSystem NewRecrod;
    public GameObject NextButton;//after level achived scores then the texture will be reloaded
    public Material NextButtonLockedMaterial;
    public GameObject LockedParticleSystem;
    /// <summary>
    /// When false, neither Escape nor the outside area can dismiss the menu; see
    /// SetAllowDestruction.
    /// </summary>
    private bool AllowDestruction = true;
    /// <summary>
    /// With so small a threshold, ProcessResults alternates between frames: one frame adds
    /// deltaTime to the timer, and the next finds it past the threshold, ticks and resets it. The
    /// count therefore advances about every second frame.
    /// </summary>
    private float ResultsEffectsInterval = 0.0001f;
    /// <summary>
    /// Starts true, so the next level stays locked until Set_Level_World_ID finds the current
    /// level's required score achieved.
    /// </summary>
    private bool IsLocked = true;
    //required score controlles
    public TextMesh AhcievedScoreRef;
    public TextMesh RequiredScoreRef;
    /// <summary>
    /// The four level values are read only here, so later changes in the game manager don't show in
    /// this menu.
    /// </summary>
    void Start()
    {
        // Hands screen sleep back to the system setting while the menu is up.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        // Parenting to the main camera keeps the menu at CameraLocalOffset in view wherever the
        // camera moves.
        transform.parent = Camera.main.transform;
        transform.localPosition = CameraLocalOffset;
        GameManager = GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>();
        LevelScores = GameManager.GetLevelScores();
        LevelPenalty = GameManager.GetLevelPenaltyBonus();
        LevelRemainChakrams = GameManager.GetRemainChakramsCount();
        LevelTotalScores = GameManager.GetCalculatedLevelFinalScore();
        if (NextLevelMenu)
        {
            // A results screen replaces an open pause menu rather than stacking over it.
            GameObject PauseMenu = GameObject.FindGameObjectWithTag(Tags.PauseMenuTag);
            if (PauseMenu)
            {
                Destroy(PauseMenu);
            }
            StartCoroutine(PlayCounterSound());
        }
        // Pauses catapults only for a pause menu; EnableCataPult does nothing otherwise.
        EnableCataPult(false);
        EnablePrefabsCreator(false);
    }

    /// <summary>
    /// Waits 0.4 s, then starts the count together with the total score's counting sound.
    /// ProcessResults stops that sound once all four values are done.
    /// </summary>
    private IEnumerator PlayCounterSound()
    {
        yield return new WaitForSeconds(0.4f);
        StartCalculating = true;
        TotalScoresRef.audio.Play();
    }
	/// <summary>
	/// Each frame handles, in order: a click on the menu, Escape, the deferred action of a clicked
	/// button, the end of dismissal and the score count.
	/// </summary>
	void Update () {
        //Destroyable Effect
        if(Input.GetMouseButtonUp(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << 8))
        {
            // Colliders with an Animation component act as buttons. A locked NextLevel only spawns
            // the lock particles at the click point. Any other button plays its animation and the
            // menu sound, and its action is deferred through PlayEffect.
            if (hit.collider.animation != null)
            {
                if (hit.collider.name == NextLevel && IsLocked)
                {
                    Instantiate(LockedParticleSystem, hit.point, Quaternion.identity);
                }
                else
                {
                    hit.collider.animation.Play();
                    PlayEffect = true;
                    audio.Play();
                }
            }
            else if (hit.collider.name == OutSideArea && !StartDestruction && AllowDestruction)
            {
                // A click on the outside area starts dismissal with the menu sound at half pitch,
                // the same as Escape below, unless dismissal is already running or not allowed.
                audio.pitch = 0.5f;
                audio.Play();
                StartDestruction = true;
                animation.Play(DestructionAnimation);
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !StartDestruction && AllowDestruction)
        {
            audio.pitch = 0.5f;
            audio.Play();
            StartDestruction = true;
            animation.Play(DestructionAnimation);
        }
        //Next Event After Animation Destructed
        if (PlayEffect)
        {
            // The action fires only once nothing is still playing. While the collider exists, both
            // its animation and the menu sound must have stopped; if it is gone, only the sound is
            // awaited.
            bool PlayAction = false;
            if (hit.collider)
            {
                if (hit.collider.animation && !audio.isPlaying && !hit.collider.animation.isPlaying)
                {
                    PlayAction = true;
                }
            }
            else
            {
                if (!audio.isPlaying)
                {
                    PlayAction = true;
                }
            }
            if (PlayAction)
            {
                PlayEffect = false;
                // If the clicked collider no longer exists, no action is taken, though PlayEffect
                // is still cleared.
                if (hit.collider != null)
                {
                    switch (hit.collider.name)
                    {
                        case Refresh:
                            // Reloading the current scene restarts the level; an ad is shown first
                            // unless the game is paid.
                            if (!IsPaid.isPaid)
                            {
                                AdSystem.showAdd();
                            }
                            Application.LoadLevel(Application.loadedLevel);
                            break;
                        case FaceBook:
                            SendFaceBookInvitation();
                            break;
                        case Home:
                            // Returns to the scene GetWorldId gives for the current world, which
                            // Set_Level_World_ID supplies.
                            Application.LoadLevel(WorldsLevelsController.GetWorldId(WorldNumber));
                            break;
                        case NextLevel:
                            // While locked, nothing loads. Paid games go straight to the next
                            // level; others open the Premium scene with the target level stored in
                            // PremiumController.NextLevel.
                            if (!IsLocked)
                            {
                                if (IsPaid.isPaid)
                                {
                                    Application.LoadLevel(NextLevelId);
                                }
                                else
                                {
                                    PremiumController.NextLevel = NextLevelId;
                                    Application.LoadLevel("Premium");
                                }
                            }
                            break;
                        case OutSideArea:
                            // Reached only if the outside area has an Animation; it just records
                            // the touch.
                            TouchOutSide = true;
                            break;
                    }
                }
            }
        }
        //Process After Touch Outside And Animation Process Durining
        if (StartDestruction && !animation.IsPlaying(DestructionAnimation) && !audio.isPlaying)
        {
            // Dismissal finishes once both the destruction animation and the sound are over.
            // Destroy takes effect at the end of the frame, so the calls below still run.
            Destroy(gameObject);
            GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().CreateChakram();
            if (!IsCataPult)
            {
                IsCataPult = true;
                EnableCataPult(true);
                EnablePrefabsCreator(true);
            }
        }
        if (StartCalculating)
        {
            ProcessResults();
        }
	}

    /// <summary>
    /// Builds the invitation from the stored score and progress of the current world and level.
    /// Progress is a fraction turned into a truncated percentage, so 0.756 gives 75%; unlike
    /// InitializeAchievedAndRequiredValues, it is not clamped.
    /// </summary>
    private void SendFaceBookInvitation()
    {
        string Message = "World " + (WorldNumber) + " Level " + (LevelNumber)+ " Achieved scores ("
             + (WorldsLevelsController.GetLevelAchievedScore(WorldNumber, LevelNumber))
             + ") Progress : ("
             + ((int)(WorldsLevelsController.GetLevelAchieveProgress(WorldNumber, LevelNumber)* 100)) + "% ) ";
        FaceBookController.InviteFriendsWithMessage(Message);
    }

    private void EnablePrefabsCreator(bool Enable)
    {
    }
    /// <summary>
    /// Pauses or resumes every object tagged as a catapult, but only for a pause menu; a results
    /// menu leaves catapults alone.
    /// </summary>
    private void EnableCataPult(bool Enable)
    {
        if (IsPauseMenu)
        {
            foreach (GameObject CataPult in GameObject.FindGameObjectsWithTag(Tags.CataPultTag))
            {
                if (CataPult)
                {
                    CataPultController CataPultRef = CataPult.GetComponent<CataPultController>();
                    if (Enable)
                    {
                        CataPultRef.Play();
                    }
                    else
                    {
                        CataPultRef.Pause();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Advances all four shown numbers by 50 per tick. A number shows its counter while that is at
    /// most its target, and the target once the counter passes it; that moment also plays the
    /// line's effect once, though the total has no effect. For a score of 120 the display reads 50,
    /// then 100, then 120, because 150 exceeds 120. A target of 0 or less is done on the first
    /// tick.
    /// </summary>
    private void ProcessResults()
    {
        if (ResultsEffectsTimer >= ResultsEffectsInterval)
        {
            ResultsEffectsTimer = 0.0f;
            bool TotalIsCalculated = false;
            bool ScoresIsCalculated = false;
            bool RemainChakramsIsCalculated = false;
            bool PenaltyIsCalculated = false;
            //Lets speed up calculations
            int Interval = 50;
            RemainChakramsCounter = RemainChakramsCounter + Interval;
            ScoresCounter = ScoresCounter + Interval;
            TotalScoresCounter = TotalScoresCounter + Interval;
            LevelPenaltyCounter = LevelPenaltyCounter + Interval;
            if (RemainChakramsCounter <= LevelRemainChakrams)
            {
                RemainsCounterRef.GetComponent<TextMesh>().text = RemainChakramsCounter.ToString();
                RemainChakramsIsCalculated = false;
            }
            else
            {
                if (!RemainAnimationPlayed)
                {
                    RemainsCounterEffectRef.audio.Play();
                    RemainsCounterEffectRef.animation.Play();
                    RemainAnimationPlayed = true;
                }
                RemainChakramsIsCalculated = true;
                RemainsCounterRef.GetComponent<TextMesh>().text = LevelRemainChakrams.ToString();
            }
            if (ScoresCounter <= LevelScores)
            {
                ScoresRef.GetComponent<TextMesh>().text = ScoresCounter.ToString();
                ScoresIsCalculated = false;
            }
            else
            {
                if (!ScoresAnimationPlayed)
                {
                    ScoresAnimationPlayed = true;
                    ScoresEffectRef.animation.Play();
                    ScoresEffectRef.audio.Play();
                }
                ScoresIsCalculated = true;
                ScoresRef.GetComponent<TextMesh>().text = LevelScores.ToString();
            }
            if (TotalScoresCounter <= LevelTotalScores)
            {
                TotalScoresRef.GetComponent<TextMesh>().text = TotalScoresCounter.ToString();
                TotalIsCalculated = false;
            }
            else
            {
                TotalIsCalculated = true;
                TotalScoresRef.GetComponent<TextMesh>().text = LevelTotalScores.ToString();
            }
            if (LevelPenaltyCounter <= LevelPenalty)
            {
                PenaltyRef.GetComponent<TextMesh>().text = LevelPenaltyCounter.ToString();
                PenaltyIsCalculated = false;
            }
            else
            {
                if (!PenaltyAnimationPlayed)
                {
                    PenaltyAnimationPlayed = true;
                    PenaltyEffectRef.animation.Play();
                    PenaltyEffectRef.audio.Play();
                }
                PenaltyIsCalculated = true;
                PenaltyRef.GetComponent<TextMesh>().text = LevelPenalty.ToString();
            }
            // Counting ends only when all four are done. The new-record effect plays only if the
            // next level is unlocked, then the counting sound stops, updates end and the
            // percentages are filled in.
            if (RemainChakramsIsCalculated && TotalIsCalculated && ScoresIsCalculated && PenaltyIsCalculated)
            {
                //invoke shake effect and msg to new record ifwe are calculatting results effect
                if (IsNewRecord && !IsLocked)
                {
                    SettingsController.Vibrate();
                    NewRecrod.enableEmission = true;
                    NewRecrod.Play();
                    NewRecrod.audio.Play();
                }
                TotalScoresRef.audio.Stop();
                StartCalculating = false;
                InitializeAchievedAndRequiredValues();
            }
        }
        else
        {
            // Time accumulates only on frames without a tick; see ResultsEffectsInterval.
            ResultsEffectsTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Disabling dismissal also destroys the first object found with the chakram tag, if any.
    /// </summary>
    public void SetAllowDestruction(bool Allow)
    {
        AllowDestruction = Allow;
        if (!AllowDestruction)
        {
            GameObject Chakram = GameObject.FindGameObjectWithTag(Tags.ChakramTag);
            if (Chakram)
            {
                Destroy(Chakram);
            }
        }
    }
    /// <summary>
    /// Stores the next level's scene id and the current world and level. It locks the next level
    /// unless the current level achieved its required score, and then shows the locked material on
    /// the next button if that button exists.
    /// </summary>
    public void Set_Level_World_ID(int LevelId, int WorldId, string NextLevelId)
    {
        this.NextLevelId = NextLevelId;
        WorldNumber = WorldId;
        LevelNumber = LevelId;
        IsLocked = !WorldsLevelsController.IsLevelAchievedRequiredScore(WorldId, LevelId);
        if (IsLocked && NextButton)
            NextButton.renderer.material = NextButtonLockedMaterial;
    }
    /// <summary>
    /// Only marks the record; the effect plays when counting finishes and the next level is
    /// unlocked.
    /// </summary>
    public void SetNewRecordAccomplished()
    {
        IsNewRecord = true;
    }
    /// <summary>
    /// Shows achieved progress and the required score as percentages of the level's maximum, each
    /// clamped to 0..100. The float cast matters: with a required score of 3000 out of 5000, float
    /// division gives 0.6, shown as 60%, where integer division would give 0.
    /// </summary>
    private void InitializeAchievedAndRequiredValues()
    {
        int AchievedProgress = Mathf.Clamp((int)(WorldsLevelsController.GetLevelAchieveProgress(WorldNumber, LevelNumber) * 100.0f),0,100);
        AhcievedScoreRef.text = AchievedProgress + "%";
        float RequiredProgress = (float)WorldsLevelsController.GetLevelRequiredScore(WorldNumber, LevelNumber) / WorldsLevelsController.GetLevelMaxScore(WorldNumber, LevelNumber);
        int RequiredScoreValue = Mathf.Clamp((int)(RequiredProgress * 100.0f),0,100);
        RequiredScoreRef.text = RequiredScoreValue + "%";
    }
}
