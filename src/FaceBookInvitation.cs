/*
 * Handles a tap on the invitation button: a raycast on layer 8 starts the click animation and
 * sound, and after at least a second with the sound finished it opens a friend invitation with the
 * level's score progress. If a full bonus interval of active play has passed since the last claim,
 * the same click also grants random items, hides the bonus effect and, for unpaid players, shows
 * an ad.
 */
using UnityEngine;

public class FaceBookInvitation : MonoBehaviour
{

    private string FaceBookButton = "FaceBookInvitation";
    private float Interval = 1;
    private string ClickedState = "Clicked";
    private Animator anim;
    public float IvitationBonusInterval = 300;
    bool Clicked;
    float timer;
    public GameObject BonusEffectRef;
    bool AnotherInterval ;
    bool BonusClicked;
    public float BonusItemsCount = 2;
    /// <summary>
    /// Static, so the claimed interval count carries over between instances and scene loads.
    /// </summary>
    private static int ElapsedIntervals = 0;
    // Use this for initialization
    void Start()
    {

        anim = GetComponent<Animator>();
        // e.g. 650 seconds of play with a 300-second interval gives 2; the bonus shows while this
        // exceeds the last claimed count.
        int WinningItemActiveIntervals = (int)(WinningItemController.runTimeActivePlayingInterval() / IvitationBonusInterval);
        if ( WinningItemActiveIntervals > ElapsedIntervals)
        {
            BonusEffectRef.SetActive(true);
            AnotherInterval = true;
            
        }
        if (IsPaid.isPaid)
        {
            BonusItemsCount = 5;

        }
        else
        {
            BonusItemsCount = 2;
            
        }
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        if (Input.GetMouseButtonUp(0) && !Clicked)
        {
            // Cast a ray from point of our mouse
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit,Mathf.Infinity, 1 << 8))
            {

                if (hit.collider.name == FaceBookButton)
                {
                    Clicked = true;
                    anim.SetBool(ClickedState, true);
                    audio.Play();
                }
            }
        }
        if (Clicked)
        {
            timer += Time.deltaTime;
            // Waits for both the minimum Interval and the end of the click sound before acting.
            if (timer >= Interval && !audio.isPlaying)
            {
                Clicked = false;
                timer = 0;
                anim.SetBool(ClickedState, false);
                sendInvitation();
                if (AnotherInterval)
                {
                    BonusEffectRef.audio.Play();
                    for (int i = 0; i < BonusItemsCount; i++)
                    {
                        OptionsController.AddRandomItem();

                    }
                    AnotherInterval = false;
                    hideAndMuteObject(BonusEffectRef);
                    // Recording the current count means the next bonus needs another full interval
                    // of play.
                    ElapsedIntervals = (int)(WinningItemController.runTimeActivePlayingInterval() / IvitationBonusInterval);
                   if (!IsPaid.isPaid)
                    {
                       AdSystem.showAdd();
                    }
                }
                BonusClicked = false;
                
            }
        }
    }
    /// <summary>
    /// Hides the object by disabling every renderer and audio source under it; the object itself
    /// stays active.
    /// </summary>
    private void hideAndMuteObject(GameObject o)
    {
        
        foreach(Renderer rend in o.GetComponentsInChildren<Renderer>())
        { 
            rend.enabled = false;
        }
        foreach(AudioSource src in o.GetComponentsInChildren<AudioSource>())
        {
            src.enabled = false;
        }
    }

    private void ProcessFaceButtonClick()
    {

    }

    private void sendInvitation()
    {
        // The characters after the first five of the level name must parse as an integer level id.
        int levelId = int.Parse(Application.loadedLevelName.Substring(5));
        int score = WorldsLevelsController.GetAchievedWorldScores(levelId);
        int requiredScores= WorldsLevelsController.GetWorldRequiredScores(levelId);
        // Progress is score over required as a truncated percentage, e.g. 450 of 600 gives 75.
        string message = Application.loadedLevelName + " Achieved scores (" + score + ") Progress : " + "(" + (int)(((float)score/requiredScores)*100) +"% ) ";
        FaceBookController.InviteFriendsWithMessage(message);
    }


}
