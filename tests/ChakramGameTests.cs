/*
 * Plays the game's scenes through the Play helper and checks what a player would see, hear or be
 * sent to, by finding tagged lines such as [scene], [show], [sound], [url], [ad], [vibrate] and
 * [quit] in the returned output. Each test starts with Play.NewSaves, then either calls Play.Run
 * with a scene name and a script of wait, tap, key, drag and show commands, or opens a
 * Play.Session to type parts of a script in turn and inspect or change objects between them.
 * Play.Run leaves the last scene's objects findable, so tests call GameObject.Find or read Time
 * after it returns. Static fields such as IsPaid.isPaid and PremiumController.NextLevel outlast a
 * test, which is why the test that sets IsPaid.isPaid restores it in a finally block.
 */
using System;
using UnityEngine;
using Xunit;

public class ChakramGameTests
{
    const string ClearLevel1 = "wait 1\n";
    /// <summary>
    /// Clears the level it is run on: after the first second it throws at Bag1 and Bag2 twice each
    /// and at Chain3 once, then waits three seconds for the results menu.
    /// </summary>
    static readonly string Clear = ClearLevel1 + Play.Throw("Bag1") + Play.Throw("Bag1") + Play.Throw("Bag2") + Play.Throw("Bag2") + Play.Throw("Chain3") + "wait 3\n";
    // Keeps the player active without spending a chakram: the pause menu takes the chakram back
    // and gives a new one when it breaks away.
    const string StayActive = "key Escape\nwait 0.6\nkey Escape\nwait 10\n";

    [Fact]
    public void WorldScreenShowsScoresProgressAndLocksAndOpensUnlockedLevels()
    {
        Play.NewSaves();
        // 1620 is also the figure the clearing test divides by for 100%. With it saved, 1-1 must
        // show LevelProgress4, while the unplayed 1-3 shows LevelProgress0, a zero score and the
        // lock.
        Play.SaveScore("1-1", 1620);
        string output = Play.Run("MainMenu", "wait 1\ntap World1\nwait 3\nshow 1-1\nshow 1-3\ntap 1-3\nwait 1\ntap 1-2\nwait 1\n");
        Assert.Contains("[scene] World1", output);
        Assert.Contains("[show] Texture: [LevelProgress4]\n[show] Score: 1620\n", output);
        Assert.Contains("[show] Texture: [LevelProgress0]\n[show] Score: 0\n[show] Lock: [Lock]\n", output);
        // Tapping 1-3 and then 1-2 must give a vibration, and for 1-2 the click sound directly
        // before its scene loads.
        Assert.Contains("[vibrate]", output);
        Assert.Contains("[sound] LevelsLoader: LevelClick\n[scene] 1-2", output);

        output = Play.Run("World1", "wait 1\nkey Escape\nwait 3\ntap World1\nwait 3\n");
        Assert.Contains("[scene] MainMenu", output);
        Assert.DoesNotContain("[ad] StartApp ad shown before exit", output);
        // Searching only after the first MainMenu line checks that the click and the return to
        // World1 come after leaving for the menu.
        Assert.Contains("[sound] Worlds: ButtonClick", output.Substring(output.IndexOf("[scene] MainMenu")));
        Assert.Contains("[scene] World1", output.Substring(output.IndexOf("[scene] MainMenu")));
    }

    [Fact]
    public void InvitingFriendsSendsTheWorldsScoreAndProgress()
    {
        Play.NewSaves();
        Play.SaveScore("1-1", 2143);
        string output = Play.Run("World1", "wait 1\ntap FaceBookInvitation\nwait 2\n");
        // The expected text is matched exactly, trailing space included, because it is compared
        // after URL escaping.
        string message = "World1 Achieved scores (2143) Progress : (10% ) ";
        Assert.Contains("[sound] FaceBookInvitation: InvitationClick", output);
        Assert.Contains("[url] https://www.facebook.com/dialog/apprequests?app_id=YOUR_FACEBOOK_APP_ID&message=" + Uri.EscapeDataString(message), output);
    }

    [Fact]
    public void AfterEnoughPlayTheNextInviteAddsBonusItemsAndAnAd()
    {
        Play.NewSaves();
        // Thirty-one rounds of StayActive, each a little over ten seconds, build up play time; the
        // player then pauses, goes Home and invites.
        string output = Play.Run("1-1", "wait 1\n" + Play.Repeat(StayActive, 31) + "key Escape\nwait 1\ntap Home\nwait 2\ntap FaceBookInvitation\nwait 2\n");
        Assert.Contains("[scene] World1", output);
        int before = 0, after = 0;
        // Each of the 12 items is taken to start at 3, as Counter1 shows after NewSaves, so before
        // is 36 and the invite must raise the total to 38.
        for (int i = 1; i < 13; i++) before += 3;
        for (int i = 1; i < 13; i++) after += Play.ItemCount(i);
        Assert.Equal(before + 2, after);
        string invited = output.Substring(output.LastIndexOf("[scene] World1"));
        // The ad must come after the invite's URL, within the last visit to World1.
        Assert.Contains("[ad] an ad is shown", invited.Substring(invited.IndexOf("[url]")));
    }

    [Fact]
    public void ThrowsScoreByHitsAndTheCounterGoesDown()
    {
        Play.NewSaves();
        // The throw's closing five-second wait becomes 0.5 s, an unnamed show, then 4.5 s. This
        // keeps the total time but catches the score popup and the bag's hit texture mid-flight.
        string output = Play.Run("1-1", "wait 1\nshow ChakramCounter\n" + Play.Throw("Bag1").Replace("wait 5", "wait 0.5\nshow\nwait 4.5") + "show ChakramCounter\n");
        Assert.Contains("[show] ChakramCounter: 7", output);
        Assert.Contains("[sound] Chakram(Clone): ChakramThrow", output);
        Assert.Contains("[sound] Bag1: BagHit", output);
        Assert.Contains("[show] ScoreValue(Clone): 40", output);
        Assert.Contains("[show] Bag1: [BagHit", output);
        // Play.Run ends with a quit, so the last counter shown must read 6, one below the 7 before
        // the throw.
        Assert.EndsWith("[show] ChakramCounter: 6\n[quit]", output.Trim());
    }

    [Fact]
    public void ABagWithOneHitTextureShowsItAndBreaks()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("1-1"))
        {
            Transform[] targets = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                // Each bag gets a single hit texture, and its target child is looked up first,
                // since Find cannot reach it once the bag is destroyed.
                GameObject.Find("Bag" + (i + 1)).GetComponent<BagController>().HitTexture = new Texture[] { new Texture { name = "OnlyHit" } };
                targets[i] = GameObject.Find("Bag" + (i + 1)).transform.Find(Tags.TargetTag);
            }
            Assert.Contains("[show] Bag1: [OnlyHit]", session.Type("wait 1\n" + Play.Throw("Bag1") + "show Bag1\n"));
            session.Type(Play.Throw("Bag1") + Play.Throw("Bag2") + Play.Throw("Bag2"));
            // Each bag has now been hit twice. A destroyed object converts to false, so this
            // passes only when both targets are gone.
            Assert.False(targets[0] || targets[1]);
        }
    }

    [Fact]
    public void AChakramIsReplacedOnlyAfterItsLivingInterval()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("1-1"))
        {
            session.Type("wait 1\n");
            ChakramController chakram = GameObject.Find("Chakram(Clone)").GetComponent<ChakramController>();
            // A huge maximum distance stops flight distance from removing the chakram, so only its
            // living interval can. It must survive about ten seconds after the throw and be gone,
            // with a new one made, three seconds later.
            chakram.LevelMaxDistance = float.MaxValue;
            session.Type("drag ChakramPosition Bag1 0.2\nwait 10\n");
            Assert.True(chakram);
            session.Type("wait 3\n");
            Assert.False(chakram);
            Assert.NotNull(GameObject.Find("Chakram(Clone)"));
        }
    }

    [Fact]
    public void ASlowThrowScoresNormalPoints()
    {
        Play.NewSaves();
        // A 0.6-second drag must score 20, half the 40 that ThrowsScoreByHitsAndTheCounterGoesDown
        // expects from Play.Throw.
        string output = Play.Run("1-1", "wait 1\ndrag ChakramPosition Bag1 0.6\nwait 0.5\nshow ScoreValue(Clone)\n");
        Assert.Contains("[show] ScoreValue(Clone): 20", output);
    }

    [Fact]
    public void TheSecondChainInOneThrowAddsABonus()
    {
        Play.NewSaves();
        // Cutting the closing wait to 0.5 s before a show keeps both chain popups, 100 and 130,
        // visible; Chain3 and Chain4 must both be gone afterwards.
        string output = Play.Run("1-1", "wait 1\n" + Play.Throw("Chain3").Replace("wait 5", "wait 0.5\nshow"));
        Assert.Contains("[sound] Bonus", output);
        Assert.Contains("[show] ScoreValue(Clone): 100", output);
        Assert.Contains("[show] ScoreValue(Clone): 130", output);
        Assert.Null(GameObject.Find("Chain3"));
        Assert.Null(GameObject.Find("Chain4"));
    }

    [Fact]
    public void ClearingALevelCountsUpTheResultsAndSavesTheRecord()
    {
        Play.NewSaves();
        string output = Play.Run("1-1", Clear + "show NextLevelMenu(Clone)\ntap NextLevel\nwait 2\ntap GoPremium\nwait 1\n");
        Assert.Contains("[sound] TotalScores: Counting", output);
        Assert.Contains("[sound] NewRecord: NewRecord", output);
        Assert.Contains("[show] RemainChakrams: 3", output);
        // The record is read back from the saves. The percentage is the integer part of 100 ×
        // total / 1620, so a total of 810 must show 50%.
        int total = WorldsLevelsController.GetLevelAchievedScore(1, 1);
        Assert.Contains("[show] TotalScores: " + total, output);
        Assert.True(total > 600);
        Assert.Contains("[show] AchievedScore: " + (int)(100f * total / 1620) + "%", output);
        Assert.Contains("[show] RequiredScore: 12%", output);
        Assert.Contains("[scene] Premium", output);
        Assert.Contains("[url] " + PremiumController.AndroidPaidLink, output);
    }

    [Fact]
    public void ThePaidGameGoesStraightToTheNextLevel()
    {
        Play.NewSaves();
        IsPaid.isPaid = true;
        try
        {
            // Replacing the closing wait adds a tap on NextLevel; from 1-20 this must load 2-1,
            // with no ad at all.
            string output = Play.Run("1-20", Clear.Replace("wait 3\n", "wait 3\ntap NextLevel\nwait 2\n"));
            Assert.Contains("[scene] 2-1", output);
            Assert.DoesNotContain("[ad]", output);
        }
        finally
        {
            IsPaid.isPaid = false;
        }
    }

    [Fact]
    public void OutOfChakramsTheFailureMenuKeepsNextLevelLocked()
    {
        Play.NewSaves();
        string output;
        using (Play.Session session = new Play.Session("1-1"))
        {
            // Eight throws at a screen point that hits nothing use up the chakrams, so the failure
            // menu and its locked-next-level particles appear.
            session.Type("wait 1\n" + Play.Repeat(Play.Throw("100,400"), 8) + "tap NextLevel\nwait 1\n");
            Assert.NotNull(GameObject.Find("FailedMenu(Clone)"));
            Assert.NotNull(GameObject.Find("NextLevelLockedParticles(Clone)"));
            session.Type("tap FaceBook\nwait 1\ntap Refresh\nwait 1\n");
            output = session.End();
        }
        // The failed level's invite carries a zero score and 0% progress, and Refresh shows an ad
        // before reloading 1-1. Tapping NextLevel never reached Premium, and no score was saved.
        Assert.Contains("[url] https://www.facebook.com/dialog/apprequests?app_id=YOUR_FACEBOOK_APP_ID&message=" + Uri.EscapeDataString("World 1 Level 1 Achieved scores (0) Progress : (0% ) "), output);
        Assert.Contains("[ad] an ad is shown\n[scene] 1-1", output);
        Assert.DoesNotContain("[scene] Premium", output);
        Assert.Equal(0, WorldsLevelsController.GetLevelAchievedScore(1, 1));
    }

    [Fact]
    public void PausingTakesTheChakramBackAndBreakingAwayGivesANewOne()
    {
        Play.NewSaves();
        Play.Run("1-1", "wait 1\nkey Escape\nwait 1\n");
        Assert.NotNull(GameObject.Find("PauseMenu(Clone)"));
        Assert.Null(GameObject.FindGameObjectWithTag(Tags.ChakramTag));
        // Tapping the point 700,50 closes the pause menu. The counter still reads 7, so the
        // chakram taken back on pausing is not spent.
        string output = Play.Run("1-1", "wait 1\nkey Escape\nwait 1\ntap 700,50\nwait 2\nshow ChakramCounter\n");
        Assert.Contains("[sound] PauseMenu(Clone): MenuClick", output);
        Assert.Null(GameObject.Find("PauseMenu(Clone)"));
        Assert.NotNull(GameObject.FindGameObjectWithTag(Tags.ChakramTag));
        Assert.Contains("[show] ChakramCounter: 7", output);
    }

    [Fact]
    public void PickingAnItemMakesTheNextChakramAndSpendsItWhenThrown()
    {
        Play.NewSaves();
        // Picking Option1 makes the waiting chakram a MagnetoChakram with the count still at 3;
        // only the throw in the second run spends one, leaving 2.
        string output = Play.Run("1-1", "wait 1\ntap MenuButton\nwait 1\nshow Counter1\ntap Option1\nwait 1\n");
        Assert.Contains("[show] Counter1: 3", output);
        Assert.NotNull(GameObject.Find("MagnetoChakram(Clone)"));
        Assert.Null(GameObject.Find("OptionsMenu(Clone)"));
        Play.Run("1-1", "wait 1\ntap MenuButton\nwait 1\ntap Option1\nwait 1\n" + Play.Throw("Bag1"));
        Assert.Equal(2, Play.ItemCount(1));
        Assert.NotNull(GameObject.Find("MagnetoChakram(Clone)"));
    }

    [Fact]
    public void TheWindItemRemovesTheWindAndTheSlowItemsSlowTheGameForAWhile()
    {
        Play.NewSaves();
        // Option9 removes the wind and Option10 sets the time scale to 0.001; the run stops 0.01 s
        // later while the slow-down is still busy. Option11's slow-down must be over within six
        // seconds, with the scale back at 1, and each used item drops from 3 to 2.
        Play.Run("1-1", "wait 1\ntap MenuButton\nwait 1\ntap Option9\nwait 1\ntap MenuButton\nwait 1\ntap Option10\nwait 0.01\n");
        Assert.Null(GameObject.FindGameObjectWithTag(Tags.WindTag));
        Assert.Equal(2, Play.ItemCount(9));
        Assert.Equal(2, Play.ItemCount(10));
        Assert.Equal(0.001f, Time.timeScale);
        Assert.True(GameObject.Find("SlowDown").GetComponent<SlowDownController>().IsBusy());
        Play.Run("1-1", "wait 1\ntap MenuButton\nwait 1\ntap Option11\nwait 6\n");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, Play.ItemCount(11));
    }

    [Fact]
    public void ItemCountsNeverGoBelowZero()
    {
        Play.NewSaves();
        // Three uses take Option9 from 3 to 0, so the fourth run keeps the wind and the count
        // stays 0. Likewise, four throws with Option2 picked end with none left and a plain
        // chakram waiting.
        for (int i = 0; i < 4; i++) Play.Run("1-1", "wait 1\ntap MenuButton\nwait 1\ntap Option9\nwait 1\n");
        Assert.NotNull(GameObject.FindGameObjectWithTag(Tags.WindTag));
        Assert.Equal(0, Play.ItemCount(9));
        Play.Run("1-1", "wait 1\ntap MenuButton\nwait 1\ntap Option2\nwait 1\n" + Play.Repeat(Play.Throw("Bag1"), 4));
        Assert.Equal(0, Play.ItemCount(2));
        Assert.Null(GameObject.Find("DirectionChakram(Clone)"));
        Assert.NotNull(GameObject.Find("Chakram(Clone)"));
    }

    [Fact]
    public void EveryFifthOpeningOfTheItemsMenuShowsAnAdAndOutsideOrEscapeCloseIt()
    {
        Play.NewSaves();
        // Four openings are closed by tapping outside and a fifth by Escape. There must be exactly
        // one ad, and Escape must close the menu without opening the pause menu.
        string output = Play.Run("1-1", "wait 1\n" + Play.Repeat("tap MenuButton\nwait 1\ntap OutsideArea\nwait 1\n", 4) + "tap MenuButton\nwait 1\nkey Escape\nwait 1\n");
        Assert.Equal(1, Play.Count(output, "[ad] an ad is shown"));
        Assert.Equal(5, Play.Count(output, "[sound] MenuButton: MenuOpen"));
        Assert.Null(GameObject.Find("OptionsMenu(Clone)"));
        Assert.Null(GameObject.Find("PauseMenu(Clone)"));
    }

    [Fact]
    public void AWinningItemLightsUpForATimeAndAHitInTimeAddsAnItem()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("1-1"))
        {
            // The first light-up is only waited out: twelve seconds later the TimeOut sound must
            // play.
            Assert.NotEqual("", LightUp(session));
            Assert.Contains("[sound] TimeOut", session.Type("wait 12\n"));
            // The line reads "[sound] name: WinningItemSound". The object named before the colon
            // has the bag as its parent, and a hit on that bag in time must add one item in total.
            string item = LightUp(session).Substring("[sound] ".Length);
            string bag = GameObject.Find(item.Substring(0, item.IndexOf(':'))).transform.parent.name;
            int before = 0, after = 0;
            for (int i = 1; i < 13; i++) before += Play.ItemCount(i);
            string hit = session.Type(Play.Throw(bag));
            for (int i = 1; i < 13; i++) after += Play.ItemCount(i);
            Assert.Contains("[sound] WinItem", hit);
            Assert.Contains("[sound] DropIn", hit);
            Assert.Equal(before + 1, after);
        }
    }

    static string LightUp(Play.Session session)
    {
        // Plays up to 400 seconds, one second at a time, pausing and resuming every tenth second
        // to stay active. Returns the first line ending in ": WinningItemSound", or an empty
        // string if none came.
        for (int second = 0; second < 400; second++)
        {
            string output = session.Type(second % 10 == 0 ? "key Escape\nwait 0.6\nkey Escape\nwait 1\n" : "wait 1\n");
            foreach (string line in output.Split('\n')) if (line.EndsWith(": WinningItemSound")) return line;
        }
        return "";
    }

    [Fact]
    public void ThePlusBonusAddsFiveItemsAfterEnoughPlay()
    {
        Play.NewSaves();
        Play.Run("1-1", "wait 1\n");
        // The key is written and saved between runs so the next Play.Run starts from it; two
        // rounds of StayActive must then bring the PlusBonus sound and five more items.
        PlayerPrefs.SetInt("PlusKey", 89);
        PlayerPrefs.Save();
        int before = 0, after = 0;
        for (int i = 1; i < 13; i++) before += Play.ItemCount(i);
        string output = Play.Run("1-1", "wait 1\n" + StayActive + StayActive);
        for (int i = 1; i < 13; i++) after += Play.ItemCount(i);
        Assert.Contains("[sound] PlusBonus: PlusBonus", output);
        Assert.Equal(before + 5, after);
    }

    [Fact]
    public void PremiumLeadsToTheNextLevelWithAnAdOrOpensThePaidPage()
    {
        Play.NewSaves();
        // In the first run, GoPremium opens the paid page and tapping the Escape object goes
        // through an ad to 1-2. In the second, sixteen idle seconds must do the same.
        PremiumController.NextLevel = "1-2";
        string output = Play.Run("Premium", "wait 1\ntap GoPremium\nwait 1\ntap Escape\nwait 1\n");
        Assert.Contains("[url] " + PremiumController.AndroidPaidLink, output);
        Assert.Contains("[ad] an ad is shown\n[scene] 1-2", output);
        output = Play.Run("Premium", "wait 16\n");
        Assert.Contains("[ad] an ad is shown\n[scene] 1-2", output);
    }
}
