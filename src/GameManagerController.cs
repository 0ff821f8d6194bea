/*
 * Runs one level's session. On start it collects the tagged targets, spawns the first chakram and
 * caches the score display. Each physics step it checks whether every target has been destroyed
 * and, after a delay, saves a record score and shows the next-level menu. CreateChakram spends one
 * chakram per throw and opens the failure menu once none are left, while HideChakram refunds the
 * live one when pausing. Bonus, penalty and ordinary score are kept apart and only combined in
 * GetCalculatedLevelFinalScore. IsDestroyed stops spawning, pausing and completion once an end
 * menu exists.
 */
using UnityEngine;
using System.Collections;

public class GameManagerController : MonoBehaviour
{
    public Texture2D CursorTexture;
    public Shader TransparentShader;
    public GameObject ChakramDefaultPref;
    public GameObject NextLevelMenuPref;
    public GameObject FaildMenuPref;
    public GameObject PauseMenuPref;
    public GameObject ScoreValueRef;

    public Color ScoreColor;
    public Color BonusColor;
    public Color PenltyColor;

    public AudioClip Bonus;
    public AudioClip ExtraBonus;

    public string LevelId = "World-LevelId";
    public string NextLevelId = "WorldX-LevelId";

    /// <summary>
    /// Chakrams still to be spawned. CreateChakram decrements before checking, so 5 gives five
    /// spawns (5→4 … 1→0) and the sixth call (0→-1) reaches the failure branch.
    /// </summary>
    public int ChakramsCount = 5;
    /// <summary>
    /// Leftover chakrams add to the final score only when the plain level score is strictly greater
    /// than this value.
    /// </summary>
    public int MinScoreToCalculaeRemainChakrams;

    /// <summary>
    /// When false, running out of chakrams leaves the level running with no failure menu.
    /// </summary>
    public bool EnableFailure = true;

    private OptionsController Options;
    private GameObject PauseMenuRef;
    private GameObject ChakramCounter;

    private bool yes = false;

    /// <summary>
    /// Three separate running totals; penalty is stored as a positive number and subtracted only in
    /// GetCalculatedLevelFinalScore.
    /// </summary>
    private int LevelFinalScore = 0, LevelBonusScore = 0, LevelPenaltyScore = 0;

    private GameObject ChakramRef, FailedMenuRef;

    /// <summary>
    /// Points awarded for each chakram left over, multiplied in GetCalculatedLevelFinalScore.
    /// </summary>
    private static int ChakramScore = 200;

    private float AudioLevel = 0.4f;
    /// <summary>
    /// FadingObjects holds pending FadingObject entries; Targets is set to null once every target
    /// is gone, which also stops CreateChakram.
    /// </summary>
    private ArrayList FadingObjects = new ArrayList(), Targets;

    private string TotalScore = "TotalScore";
    private bool StartNextLevel = false;
    /// <summary>
    /// Seconds LoadNextLevel waits after the last target disappears before showing the next-level
    /// menu.
    /// </summary>
    private float StartNextLevelTimer = 0, StartNextLevelInterval = 3;

    /// <summary>
    /// Copy of ChakramsCount taken in Start before the first spawn decrements it.
    /// </summary>
    private int LevelStartChakramsCount;

    private ScoreValueController ScoreValueC;
    /// <summary>
    /// Set when the failure or next-level menu appears; Update, CreateChakram and LoadNextLevel all
    /// check it, so each end path runs once.
    /// </summary>
    private bool IsDestroyed = false;

    // Use this for initialization
    void Start()
    {
        audio.volume = AudioLevel;
        audio.priority = 0;

        // Taken before CreateChakram runs, so it holds the full starting count.
        LevelStartChakramsCount = ChakramsCount;

        // Targets is captured once; completion is later detected by every entry having become
        // null, not by searching the scene again.
        Targets = new ArrayList(GameObject.FindGameObjectsWithTag(Tags.TargetTag));
        GameObject OptionsRef = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
        if (OptionsRef)
            Options = OptionsRef.GetComponent<OptionsController>();

        ChakramCounter = GameObject.FindGameObjectWithTag(Tags.ChakramCounterTag);

        // Must come after Targets and ChakramCounter are set, because CreateChakram does nothing
        // while Targets is null and writes the count into the counter's TextMesh.
        CreateChakram();

        ScoreValueC = ScoreValueRef.GetComponent<ScoreValueController>();

        // Replaces any inspector-assigned shader with the built-in transparent diffuse shader that
        // ProcessFading puts on fading renderers.
        TransparentShader = Shader.Find("Transparent/Diffuse");

        MainMenuController.UpdateAudioSettings();
        MainMenuController.UpdateMusicSettings();
    }

    void Update()
    {
        WorldsLevelsController.DebugKeys();

        ProcessCursor();

        // Escape opens the pause menu only when none is open, the level hasn't ended, and no
        // object tagged with OptionsTag exists.
        if (PauseMenuRef == null && !IsDestroyed)
            if (Input.GetKeyDown(KeyCode.Escape))
                if (!GameObject.FindGameObjectWithTag(Tags.OptionsTag))
                    StartPauseMenu();
    }

    public void StartPauseMenu()
    {
        if (PauseMenuRef == null)
        {
            // Removing the live chakram refunds it, so the next CreateChakram call doesn't count a
            // throw that was never made.
            HideChakram();

            PauseMenuRef = (GameObject)Instantiate(PauseMenuPref);
            PauseMenuRef.GetComponent<NextLevelMenuController>().Set_Level_World_ID(WorldsLevelsController.GetLevelNumber(this.LevelId), WorldsLevelsController.GetWorldNumber(this.LevelId), this.NextLevelId);
            // The pause menu may be destroyed, unlike the failure and next-level menus, which pass
            // false.
            PauseMenuRef.GetComponent<NextLevelMenuController>().SetAllowDestruction(true);
        }
    }

    public void HideChakram()
    {
        if (ChakramRef)
        {
            Destroy(ChakramRef);
            // Offsets the decrement the next CreateChakram call will make.
            ChakramsCount++;
        }
    }

    private void CheckChakram()
    {
    }

    void FixedUpdate()
    {
        UpdateCounters();

        // Polled every physics step; Time.deltaTime read inside FixedUpdate gives the fixed step
        // length, so the delay timer still advances correctly.
        LoadNextLevel();

        ProcessFading();
    }

    private void ProcessCursor()
    {
        Screen.showCursor = false;
    }

    private void UpdateCounters()
    {
    }

    /// <summary>
    /// Each entry first waits StartFadingInterval seconds, then fades over FadingInterval seconds
    /// and is destroyed. The shader swap and starting alpha are set on the step the wait ends, and
    /// fading begins on the following step.
    /// </summary>
    private void ProcessFading()
    {
        for (int i = 0; i < FadingObjects.Count; i++)
        {
            FadingObject ObjectF = (FadingObject)FadingObjects[i];
            if (ObjectF.ObjectRef)
            {
                if (ObjectF.StartFadingIntervalTimer >= ObjectF.StartFadingInterval)
                {
                    ObjectF.FadingIntervalTimer += Time.deltaTime;
                    // Alpha falls linearly from DefaultAlpha to zero: with FadingInterval 2 and
                    // DefaultAlpha 0.8, after 0.5 s it is (1 − 0.25) × 0.8 = 0.6.
                    float Alpha = (1 - (ObjectF.FadingIntervalTimer / ObjectF.FadingInterval)) * ObjectF.DefaultAlpha;
                    // Every child renderer gets the same alpha, so the whole hierarchy fades
                    // together.
                    foreach (Renderer R in ObjectF.ObjectRef.GetComponentsInChildren<Renderer>())
                    {
                        Color C = R.material.color;
                        C.a = Alpha;
                        R.material.color = C;
                    }

                    // At the end of the interval the entry leaves the list and the object is
                    // destroyed.
                    if (ObjectF.FadingIntervalTimer >= ObjectF.FadingInterval)
                    {
                        FadingObjects.RemoveAt(i);
                        Destroy(ObjectF.ObjectRef);
                    }
                }
                else
                {
                    ObjectF.StartFadingIntervalTimer += Time.deltaTime;
                    if (ObjectF.StartFadingIntervalTimer >= ObjectF.StartFadingInterval)
                    {
                        // Starts at Infinity so the first renderer's alpha always replaces it,
                        // leaving the lowest alpha among all child renderers as the fade's
                        // starting value.
                        float DefaultObjectAlpha = Mathf.Infinity;
                        foreach (Renderer R in ObjectF.ObjectRef.GetComponentsInChildren<Renderer>())
                        {
                            R.material.shader = TransparentShader;
                            DefaultObjectAlpha = R.material.color.a <= DefaultObjectAlpha ? R.material.color.a : DefaultObjectAlpha;
                        }

                        ObjectF.DefaultAlpha = DefaultObjectAlpha;
                    }
                }
            }
            else
                FadingObjects.RemoveAt(i);
        }
    }

    /// <summary>
    /// Queues an object to fade out and be destroyed; both timers start at zero, so the work
    /// happens across later ProcessFading calls.
    /// </summary>
    public void StartFading(GameObject ObjectToDestroy, float StartFading, float FadingInterval)
    {
        FadingObject Object = new FadingObject();
        Object.ObjectRef = ObjectToDestroy;
        Object.StartFadingInterval = StartFading;
        Object.FadingInterval = FadingInterval;

        FadingObjects.Add(Object);
    }

    public void AddScore(int Score, Vector3 Position)
    {
        // Adds to the ordinary score and shows a floating value at the given position in
        // ScoreColor.
        LevelFinalScore += Score;
        ScoreValueC.AddValue(Position, Score, ScoreColor);
    }

    public void AddBonusScore(int BonusScore, Vector3 Position)
    {
        // Bonuses above 100 play ExtraBonus and 100 or less play Bonus, both at the world origin
        // at full volume.
        if (BonusScore > 100)
            AudioSource.PlayClipAtPoint(ExtraBonus, Vector3.zero, 1);
        else
            AudioSource.PlayClipAtPoint(Bonus, Vector3.zero, 1);

        LevelBonusScore += BonusScore;
        // Position is a struct parameter, so raising the popup 3 units doesn't change the caller's
        // vector.
        Position.y += 3;
        ScoreValueC.AddValue(Position, BonusScore, BonusColor);
    }

    public void AddPenaltyBonus(int Penalty, Vector3 Position)
    {
        // Stored as a positive amount but displayed negated, for example 50 shows as -50.
        LevelPenaltyScore += Penalty;
        ScoreValueC.AddValue(Position, -Penalty, PenltyColor);
    }

    public int GetLevelPenaltyBonus()
    {
        return LevelPenaltyScore;
    }

    public void CreateChakram()
    {
        // No spawning after all targets are gone (Targets is null) or after an end menu has
        // appeared.
        if (Targets != null && !IsDestroyed)
        {
            // Pre-decrement: the spawn goes ahead while the new count is 0 or more, and the
            // counter text shows the count left after this throw.
            if (--ChakramsCount >= 0)
            {
                ChakramCounter.GetComponent<TextMesh>().text = ChakramsCount.ToString();
                Transform ChakramPosition = GameObject.FindGameObjectWithTag(Tags.ChakramPositionTag).transform;
                // With an options selection, Options.CreateChakram may supply the chakram; if it
                // returns false, the default prefab is spawned at the ChakramPositionTag transform
                // as in the unselected case.
                if (Options.IsSelected())
                {
                    if (!Options.CreateChakram(out ChakramRef))
                        ChakramRef = (GameObject)Instantiate(ChakramDefaultPref, ChakramPosition.position, ChakramPosition.rotation);
                }
                else
                    ChakramRef = (GameObject)Instantiate(ChakramDefaultPref, ChakramPosition.position, ChakramPosition.rotation);
            }
            else
                if (EnableFailure)
                    startFailureMenu();
        }
    }

    private void startFailureMenu()
    {
        // Set first so Update, CreateChakram and LoadNextLevel stop acting while the failure menu
        // is up.
        IsDestroyed = true;
        Destroy_Options_Wind_SmallMenu();
        FailedMenuRef = (GameObject)Instantiate(FaildMenuPref);
        FailedMenuRef.GetComponent<NextLevelMenuController>().Set_Level_World_ID(WorldsLevelsController.GetLevelNumber(this.LevelId), WorldsLevelsController.GetWorldNumber(this.LevelId), this.NextLevelId);
        // The failure menu is not marked destructible, unlike the pause menu.
        FailedMenuRef.GetComponent<NextLevelMenuController>().SetAllowDestruction(false);
    }

    /// <summary>
    /// Removes the options menu, chakram counter and wind objects by tag, skipping any that aren't
    /// found.
    /// </summary>
    private void Destroy_Options_Wind_SmallMenu()
    {
        GameObject OptionsRef = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
        if (OptionsRef)
            Destroy(OptionsRef);
        GameObject ChakramCounter = GameObject.FindGameObjectWithTag(Tags.ChakramCounterTag);
        if (ChakramCounter)
            Destroy(ChakramCounter);
        GameObject WindRef = GameObject.FindGameObjectWithTag(Tags.WindTag);
        if (WindRef)
            Destroy(WindRef);
    }

    /// <summary>
    /// Example: score 1000 + bonus 300 + 2 leftover chakrams × 200 − penalty 150 = 1550; totals at
    /// or below zero return 0.
    /// </summary>
    public int GetCalculatedLevelFinalScore()
    {
        int FinalScore = LevelFinalScore + LevelBonusScore + GetRemainChakramsCount() * ChakramScore - LevelPenaltyScore;
        return FinalScore <= 0 ? 0 : FinalScore;
    }

    /// <summary>
    /// Returns true only when the stored best for LevelId was strictly beaten and written.
    /// </summary>
    private bool UpdateScoresForNewRecord()
    {
        int CurrentScore = GetCalculatedLevelFinalScore();

        try
        {
            // Key and value both pass through Encription; a level with no saved entry falls back
            // to the encrypted "0", so any positive score beats it.
            int Score = int.Parse(Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt(LevelId), Encription.Encrypt("0"))));
            if (CurrentScore > Score)
            {
                PlayerPrefs.SetString(Encription.Encrypt(LevelId), Encription.Encrypt(CurrentScore.ToString()));
                PlayerPrefs.Save();
                // Totals are recomputed only after the new best has been saved.
                WorldsLevelsController.UpdateTotalScores();
                return true;
            }
            else
                return false;
        }
        catch (PlayerPrefsException)
        {
            // A PlayerPrefs failure is reported as no new record.
            return false;
        }
    }

    private void Reset()
    {
    }

    public void LoadNextLevel()
    {
        if (!IsDestroyed)
        {
            if (Targets != null)
            {
                // Destroyed Unity objects compare equal to null, so the method returns early while
                // any target still exists.
                for (int i = 0; i < Targets.Count; i++)
                    if ((GameObject)Targets[i] != null)
                        return;

                // Clearing Targets skips this scan on later steps and also stops CreateChakram
                // from spawning.
                Targets = null;
            }

            // With the default 3 s interval, the menu appears on the first physics step at or past
            // 3 s after the last target is gone.
            StartNextLevelTimer += Time.deltaTime;
            if (StartNextLevelTimer >= StartNextLevelInterval)
            {
                // Set before building the menu so the next physics step doesn't create a second
                // one.
                IsDestroyed = true;
                // The record is saved before the HUD is removed and the menu is built, so the menu
                // can be told about it below.
                bool UpdateForNewRecord = UpdateScoresForNewRecord();
                Destroy_Options_Wind_SmallMenu();

                GameObject NextLevelMenu = (GameObject)Instantiate(NextLevelMenuPref);
                NextLevelMenu.GetComponent<NextLevelMenuController>().SetAllowDestruction(false);
                NextLevelMenu.GetComponent<NextLevelMenuController>().Set_Level_World_ID(WorldsLevelsController.GetLevelNumber(this.LevelId), WorldsLevelsController.GetWorldNumber(this.LevelId), NextLevelId);
               
                if (UpdateForNewRecord)
                    NextLevelMenu.GetComponent<NextLevelMenuController>().SetNewRecordAccomplished();
            }
        }
    }

    public int GetLevelScores()
    {
        return LevelFinalScore;
    }

    public int GetLevelBonusScores()
    {
        return LevelBonusScore;
    }

    public int GetRemainChakramsCount()
    {
        // Leftover chakrams count only when the ordinary score is strictly above
        // MinScoreToCalculaeRemainChakrams; otherwise 0.
        if (GetLevelScores() > this.MinScoreToCalculaeRemainChakrams)
        {
            // Reduces to ChakramsCount, for example 5 − (5 − 2) = 2; a count of -1 after the
            // failure path is clamped to 0.
            int RemainChakrams = this.LevelStartChakramsCount - (LevelStartChakramsCount - this.ChakramsCount);
            return RemainChakrams >= 0 ? RemainChakrams : 0;
        }
        else
            return 0;
    }

    public bool IsPlaying()
    {
        // Only the pause and failure menus are tracked here; the next-level menu is kept in no
        // field, so it doesn't change the result.
        if (!PauseMenuRef && !FailedMenuRef)
            return true;
        else
            return false;
    }

}

/// <summary>
/// Fade state for one queued object; the timers start at 0 and are advanced only by ProcessFading.
/// </summary>
internal class FadingObject
{
    public GameObject ObjectRef;

    //destroy once the alpha equal zero  
    public float FadingInterval;

    //start fading after, 0 or negative numbers means no time (start now!)
    public float StartFadingInterval;

    //time interval
    public float FadingIntervalTimer;

    //start Timer
    public float StartFadingIntervalTimer;

    //first instance of alpha value
    public float DefaultAlpha;
};
