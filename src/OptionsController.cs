/*
 * Runs the in-game options menu. It opens and closes the menu prefab from raycast hits on
 * "MenuButton", "OutsideArea" or numbered item buttons, and keeps a count for each item in
 * PlayerPrefs, with keys and values passed through Encription. Wind, freeze and slow-down items
 * are spent the moment they are picked. Other items set Selected, so CreateChakram later spawns
 * Items[SelectedIndex], and ChakramIsFired spends one. PlayClosingAnimation sets IsClosing; Update
 * then destroys the menu once its close animation ends and asks the game manager for a chakram.
 * Each physics step also hands out winning items and bonus items, timed by WinningItemController,
 * while the player is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class OptionsController : MonoBehaviour
{
    /// <summary>
    /// Static, so the count is shared by all instances: every fifth opening of the menu may show an
    /// ad; see processAds.
    /// </summary>
    public static int OptionsButtonClicksCount = 5;
    public static int OptionsButtonClicks = 0;
    private float Finger = 0;                      // distance touch is ignored
    private GameManagerController GameManager;
    /// <summary>
    /// Toggled by the menu button; while true, no winning items are handed out.
    /// </summary>
    private bool IsMenuOpened = false;
    private GameObject Menu;
    /// <summary>
    /// Set by PlayClosingAnimation; Update clears it when it destroys the menu after the close
    /// animation.
    /// </summary>
    private bool IsClosing = false;
    private bool IsMove;
    private Vector3 PressPosition;
    public Transform MenuOptionPosition;
    private string OpenMenuAnim = "OpenMenu";
    private string CloseMenuAnim = "CloseMenu";
    public GameObject MenuOptionsPref;
    public GameObject Bars;
    /// <summary>
    /// True when a non-consumable item is picked; CreateChakram then spawns that item.
    /// </summary>
    private bool Selected = false;
    private int SelectedIndex;
    /// <summary>
    /// Filled from PlayerPrefs in Start; later reads and writes go to the stored values, not to
    /// this array.
    /// </summary>
    public int[] ItemsCount;
    public GameObject[] Items;
    /// <summary>
    /// Static copy of ItemsCount.Length for the static AddRandomItem; set in Start.
    /// </summary>
    private static int ItemsCountLength;
    /// <summary>
    /// Indexes into Items and the stored counts: index 0 does nothing when picked, while 9 to 12
    /// are used up at once instead of being selected.
    /// </summary>
    private const int DefaultChakramIndex = 0;
    private const int WindIndex = 9;
    private const int FreezeIndex = 10;
    private const int SlowDownIndex = 11;
    private const int UltimateSlowDownIndex = 12;
    public GameObject AnimatedObject;
    private GameObject[] Counters;
    public GameObject PlusBonus;
    /// <summary>
    /// Each item's count is stored under IndexKey followed by its index, with both key and value
    /// passed through Encription.Encrypt.
    /// </summary>
    private static string IndexKey = "IC";
    private static string InitializedKey = "Initialized";
    /// <summary>
    /// True from the start and for UserActiveInterval seconds after each new chakram; winning items
    /// are processed only while it holds.
    /// </summary>
    private bool UserActive = true;
    /// <summary>
    /// Set once a winning-item interval has been handled, so that interval isn't handled twice;
    /// cleared when the item is won or lost.
    /// </summary>
    private bool IsElapsed = false;
    /// <summary>
    /// With fewer winning-item objects than this in the scene, none is picked for that interval.
    /// </summary>
    public int MinWinningItemsCount = 4;
    void Start()
    {
        // Seeds the stored counts on first run, so it has to come before any count is read.
        InitializeItemsCount();
        foreach (MeshRenderer BarRenderer in Bars.GetComponentsInChildren<MeshRenderer>())
        {
            BarRenderer.enabled = false;
        }
        GameManager = GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>();
        // Half an inch in pixels, so 160 on a 320 dpi screen, or 80 when the dpi is unknown.
        Finger = (Screen.dpi > 0f) ? (0.5f * Screen.dpi) : 80f;
        ItemsCountLength = ItemsCount.Length;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseMenu();
        }
        // The menu is destroyed only after its close animation stops, and a new chakram is then
        // created, undoing the HideChakram made on opening.
        if (IsClosing && Menu && !Menu.animation.IsPlaying(CloseMenuAnim))
        {
            Destroy(Menu);
            IsClosing = false;
            IsMenuOpened = false;
            GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().CreateChakram();
        }
        RaycastHit hit;
        // Runs every frame, not only on clicks, because the handlers check press and release
        // themselves.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << 8))
        {
            if (hit.transform.name == "MenuButton")
            {
                ProcessMenuButton(hit);
            }
            else if (hit.transform.name == "OutsideArea")
            {
                if (Input.GetMouseButtonUp(0))
                {
                    CloseMenu();
                }
            }
            else
            {
                int Index;
                // Item buttons carry their index after the first six characters of their name; a
                // remainder that doesn't parse as an int is ignored.
                if (Int32.TryParse(hit.transform.name.Substring(6), out Index))
                {
                    ProcessOptionsButtons(Index);
                }
            }
        }
    }
    void FixedUpdate()
    {
        ProcessWinningItem();
    }
    private void CloseMenu()
    {
        Selected = false;
        SelectedIndex = DefaultChakramIndex;
        if (Menu)
        {
            PlayClosingAnimation();
        }
    }
    /// <summary>
    /// A press records the pointer position. A release more than Finger away counts as a drag and
    /// does nothing, so dragging across items picks none. Any other release closes the menu and
    /// handles the item.
    /// </summary>
    private void ProcessOptionsButtons(int Index)
    {
        if (Input.GetMouseButtonDown(0))
        {
            PressPosition = Input.mousePosition;
            IsMove = false;
        }
        if (Input.GetMouseButtonUp(0) && !IsMove)
        {
            if (!IsMove && Vector3.Distance(Input.mousePosition, PressPosition) > Finger)
            {
                IsMove = true;
                return;
            }
            if (!IsClosing)
            {
                SelectedIndex = Index;
                IsMenuOpened = false;
                PlayClosingAnimation();
                Selected = false;
                // Wind destroys the wind object, while Freeze (0.001), SlowDown (2/3) and
                // UltimateSlowDown (1/3) pass their factor to SlowDown. The check comes first in
                // each &&, so no count is spent when there is no wind or the slow-down object is
                // busy. Every other index except 0 becomes the selected chakram type.
                switch (Index)
                {
                    case WindIndex:
                        GameObject Wind = GameObject.FindGameObjectWithTag(Tags.WindTag);
                        if (Wind && ReduceIndexCount())
                        {
                            Destroy(Wind);
                        }
                        break;
                    case FreezeIndex:
                        if (FreezeIsValid() && ReduceIndexCount())
                        {
                            SlowDown(0.001f);
                        }
                        break;
                    case SlowDownIndex:
                        if (FreezeIsValid() && ReduceIndexCount())
                        {
                            SlowDown(2.0f / 3.0f);
                        }
                        break;
                    case UltimateSlowDownIndex:
                        if (FreezeIsValid() && ReduceIndexCount())
                        {
                            SlowDown(1.0f / 3.0f);
                        }
                        break;
                    case DefaultChakramIndex:
                        break;
                    default:
                        Selected = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Spends one stored item of SelectedIndex. A count of 2 is stored as 1 and shown, and the
    /// method returns true. A count of 0 gives -1, so nothing is stored and it returns false. A
    /// missing key counts as 0.
    /// </summary>
    private bool ReduceIndexCount()
    {
        string KeyEncrypted = Encription.Encrypt(IndexKey + SelectedIndex);
        int CurrentCount = Int32.Parse(Encription.Decrypt(PlayerPrefs.GetString(KeyEncrypted, Encription.Encrypt("0")))) - 1;
        if (CurrentCount >= 0)
        {
            PlayerPrefs.SetString(KeyEncrypted, Encription.Encrypt(CurrentCount.ToString()));
            UpdateCounter(SelectedIndex, CurrentCount);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Slow-down items are usable only when the object tagged SlowDownTag exists and its controller
    /// is not busy.
    /// </summary>
    private bool FreezeIsValid()
    {
        GameObject SlowDown = GameObject.FindGameObjectWithTag(Tags.SlowDownTag);
        if (SlowDown)
        {
            return !SlowDown.GetComponent<SlowDownController>().IsBusy();
        }
        return false;
    }
    /// <summary>
    /// Sends the factor to every component under the slow-down object that has a SlowDown method;
    /// no receiver is required.
    /// </summary>
    private void SlowDown(float Speed)
    {
        GameObject SlowDown = GameObject.FindGameObjectWithTag(Tags.SlowDownTag);
        if (SlowDown)
        {
            SlowDown.BroadcastMessage("SlowDown", Speed, SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Acts on a release over the menu button while no pause menu exists. IsMenuOpened flips even
    /// while a close is still running, but no new menu is created then.
    /// </summary>
    private void ProcessMenuButton(RaycastHit hit)
    {
        if (Input.GetMouseButtonUp(0) && !GameObject.FindGameObjectWithTag(Tags.PauseMenuTag))
        {
            IsMenuOpened = !IsMenuOpened;
            if (IsMenuOpened && !IsClosing)
            {
                hit.transform.gameObject.particleSystem.enableEmission = true;
                hit.transform.gameObject.particleSystem.Play();
                hit.transform.gameObject.audio.Play();
                // A new menu is created on each opening and destroyed by Update after closing.
                Menu = (GameObject)Instantiate(MenuOptionsPref);
                Menu.transform.parent = MenuOptionPosition;
                GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().HideChakram();
                // Sent to this object's children, such as OptionsVisibility, which show or hide
                // their meshes.
                BroadcastMessage("ShowOptions", true, SendMessageOptions.DontRequireReceiver);
                foreach (MeshRenderer BarRenderer in Bars.GetComponentsInChildren<MeshRenderer>())
                {
                    BarRenderer.enabled = true;
                }
                foreach (Animation Bar in Bars.GetComponentsInChildren<Animation>())
                {
                    Bar.Play();
                }
                processAds();
            }
            else
            {
                PlayClosingAnimation();
            }
        }
    }

    /// <summary>
    /// On every fifth opening (OptionsButtonClicksCount), the counter resets and an ad shows unless
    /// the game is paid.
    /// </summary>
    private void processAds()
    {
        if ((++OptionsButtonClicks) >= OptionsButtonClicksCount)
        {
            OptionsButtonClicks = 0;
            if (!IsPaid.isPaid)
            {
                AdSystem.showAdd();
            }
        }
    }
    /// <summary>
    /// Guarded by IsClosing, so repeated calls play the sound and hide the bars only once; Update
    /// removes the menu later.
    /// </summary>
    private void PlayClosingAnimation()
    {
        if (!IsClosing)
        {
            audio.Play();
            if (Menu)
            {
                Menu.animation.Play(CloseMenuAnim);
            }
            BroadcastMessage("ShowOptions", false, SendMessageOptions.DontRequireReceiver);
            foreach (MeshRenderer BarRenderer in Bars.GetComponentsInChildren<MeshRenderer>())
            {
                BarRenderer.enabled = false;
            }
            IsClosing = true;
        }
    }
    public bool IsSelected()
    {
        return Selected;
    }
    /// <summary>
    /// Spends one item of the given index once it is fired, never storing less than 0: 1 becomes 0,
    /// and 0 stays 0.
    /// </summary>
    public void ChakramIsFired(int index)
    {
        string KeyEncrypted = Encription.Encrypt(IndexKey + index);
        int ItemCount = Int32.Parse(Encription.Decrypt(PlayerPrefs.GetString(KeyEncrypted, Encription.Encrypt("0")))) - 1;
        PlayerPrefs.SetString(KeyEncrypted, Encription.Encrypt((ItemCount < 0 ? 0 : ItemCount).ToString()));
    }
    /// <summary>
    /// Spawns the selected item at the object tagged ChakramPositionTag if at least one is stored,
    /// without spending it; ChakramIsFired does that. With none left, the selection is dropped.
    /// Returns true only when ChakramRef was created.
    /// </summary>
    public bool CreateChakram(out GameObject ChakramRef)
    {
        ChakramRef = null;
        try
        {
            if (Selected)
            {
                int ItemCount = Int32.Parse(Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt(IndexKey + SelectedIndex), Encription.Encrypt("0")))) - 1;
                if (ItemCount >= 0)
                {
                    Transform Position = GameObject.FindGameObjectWithTag(Tags.ChakramPositionTag).transform;
                    ChakramRef = (GameObject)Instantiate(Items[SelectedIndex], Position.position, Position.rotation);
                    ChakramRef.GetComponent<ChakramController>().SetChakramSelectedIndex(SelectedIndex);
                    return true;
                }
                else
                {
                    Selected = false;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        catch (PlayerPrefsException)
        {
            // A PlayerPrefs failure also drops the selection.
            Selected = false;
            return false;
        }
    }


    //the int variable are encrypted we don't want to cheating ^^ 
    private void InitializeItemsCount()
    {
        // First-run stock per item: 5 if paid, 3 otherwise. It is written only while the
        // Initialized flag is unset, so a later change in paid status leaves the stored counts as
        // they are.
        int LimitValue = IsPaid.isPaid ? 5 : 3;
        
        string Initialized = Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt(InitializedKey), Encription.Encrypt("false")));
        if (Initialized != "true")
        {
            for (int i = 0; i < ItemsCount.Length; i++)
            {
                PlayerPrefs.SetString(Encription.Encrypt(IndexKey + i), Encription.Encrypt(LimitValue.ToString()));
            }
            PlayerPrefs.SetString(Encription.Encrypt(InitializedKey), Encription.Encrypt("true"));
        }
        // Reads back the stored count of every index, with 0 as the default.
        for (int i = 0; i < ItemsCount.Length; i++)
        {
            ItemsCount[i] = Int32.Parse(Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt(IndexKey + i), Encription.Encrypt("0"))));
        }
    }
    /// <summary>
    /// Counters is null until SetCountersList is called; a missing entry is skipped as well.
    /// </summary>
    private void UpdateCounter(int index, int count)
    {
        if (Counters != null && Counters[index])
        {
            Counters[index].GetComponent<TextMesh>().text = count.ToString();
        }
    }
    /// <summary>
    /// Counter i shows the stored count of item i, so the array has to follow item order.
    /// </summary>
    public void SetCountersList(GameObject[] Counters)
    {
        this.Counters = Counters;
        for (int i = 0; i < Counters.Length; i++)
        {
            Counters[i].GetComponent<TextMesh>().text = Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt(IndexKey + i), Encription.Encrypt("0")));
        }
    }



    //winning item controller
    
    private IEnumerator ProcessUserActive()
    {
        UserActive = true;
        yield return new WaitForSeconds(WinningItemController.UserActiveInterval);
        UserActive = false;
    }
    /// <summary>
    /// Restarting the coroutine by name keeps UserActive true for a full interval after each new
    /// chakram; StopCoroutine with a string stops only coroutines started with a string.
    /// </summary>
    public void NewChakramCreated()
    {
        StopCoroutine("ProcessUserActive");
        StartCoroutine("ProcessUserActive");
    }
    /// <summary>
    /// Runs while the menu is closed, the game is playing and the user is active. Once per elapsed
    /// interval, it picks a random winning item, if enough exist, and sends SelectedWinningItem to
    /// that item's parent. IsElapsed then blocks further picks until GotWinningItem or
    /// LostWinningItem. A plus bonus grants five random items and plays its effects.
    /// </summary>
    private void ProcessWinningItem()
    {
        if (!IsMenuOpened && GameManager.IsPlaying() && UserActive)
        {
            if (WinningItemController.IsNewIntervalElapsed() && !IsElapsed)
            {
                GameObject[] WinningItemsList = GameObject.FindGameObjectsWithTag(Tags.WinningItemTag);
                if (WinningItemsList.Length >= MinWinningItemsCount)
                {
                    // With int arguments the upper bound is excluded, so any index from 0 to
                    // Length-1 can be picked.
                    int Index = UnityEngine.Random.Range(0, WinningItemsList.Length);
                    WinningItemsList[Index].transform.parent.gameObject.BroadcastMessage("SelectedWinningItem", WinningItemsList[Index], SendMessageOptions.DontRequireReceiver);
                }
                IsElapsed = true;
            }
            if (WinningItemController.IsNewPlusBonusElapsed())
            {
                for (int i = 0; i < 5; i++)
                {
                    AddRandomItemWithIntervalAcknowledgment();
                }
                PlusBonus.animation.Play();
                PlusBonus.audio.Play();
                PlusBonus.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                PlusBonus.GetComponentInChildren<ParticleSystem>().Play();
            }
        }
    }
    /// <summary>
    /// Adds one to a random item from 1 to ItemsCountLength-1, so the default chakram at 0 is never
    /// granted. Only the stored value changes; ItemsCount and the counter texts are left as they
    /// are.
    /// </summary>
    public static void AddRandomItem()
    {
        int Index = UnityEngine.Random.Range(1, ItemsCountLength);
        string KeyEncrypted = Encription.Encrypt(IndexKey + Index);
        int CurrentCount = Int32.Parse(Encription.Decrypt(PlayerPrefs.GetString(KeyEncrypted, Encription.Encrypt("0"))));
        PlayerPrefs.SetString(KeyEncrypted, Encription.Encrypt((CurrentCount + 1).ToString()));
    }

    /// <summary>
    /// Each granted item also tells WinningItemController that an interval has passed.
    /// </summary>
    public void AddRandomItemWithIntervalAcknowledgment()
    {
        AddRandomItem();
        WinningItemController.IntervalElapsed();
    }
    public void GotWinningItem()
    {
        AddRandomItemWithIntervalAcknowledgment();
        IsElapsed = false;
    }
    /// <summary>
    /// Losing the item still counts the interval as passed and allows the next pick.
    /// </summary>
    public void LostWinningItem()
    {
        WinningItemController.IntervalElapsed();
        IsElapsed = false;
    }
}
