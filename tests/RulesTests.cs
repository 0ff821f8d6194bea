/*
 * Checks three things directly: that the save encryption round-trips, and WorldsLevelsController's
 * unlock, score and progress rules. Scores are written with Play.SaveScore, which stores them the
 * way the game does. A single menu start then shows these rules on the World objects.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void EncriptionRoundTripsAndHidesTheText()
    {
        Play.NewSaves();
        string secret = Encription.Encrypt("1450");
        Assert.NotEqual("1450", secret);
        Assert.Equal("1450", Encription.Decrypt(secret));
        // Encrypting the same text gives the same result, which the game relies on because saved
        // scores are looked up under Encrypt(level) keys.
        Assert.Equal(Encription.Encrypt("1-1"), Encription.Encrypt("1-1"));
    }

    [Fact]
    public void LevelsUnlockWhenThePreviousLevelReachesItsRequiredScore()
    {
        Play.NewSaves();
        // One point short, level 2-1 itself is open but 2-2 stays locked. Saving exactly the
        // required score unlocks 2-2, so the limit is inclusive.
        Play.SaveScore("2-1", WorldsLevelsController.GetLevelRequiredScore(2, 1) - 1);
        Assert.False(WorldsLevelsController.IsLevelLocked(2, 1));
        Assert.True(WorldsLevelsController.IsLevelLocked(2, 2));
        Assert.False(WorldsLevelsController.IsLevelAchievedRequiredScore(2, 1));
        Play.SaveScore("2-1", WorldsLevelsController.GetLevelRequiredScore(2, 1));
        Assert.False(WorldsLevelsController.IsLevelLocked(2, 2));
        Assert.True(WorldsLevelsController.IsLevelAchievedRequiredScore(2, 1));
    }

    [Fact]
    public void WorldsUnlockOnThePreviousWorldsTotal()
    {
        Play.NewSaves();
        Assert.False(WorldsLevelsController.IsWorldLocked(1));
        Assert.True(WorldsLevelsController.IsWorldLocked(3));
        // World 3 opens on world 2's total: 40000+5439 = 45439 keeps it locked, and 40000+5440 =
        // 45440 unlocks it.
        Play.SaveScore("2-1", 40000);
        Play.SaveScore("2-2", 5439);
        Assert.True(WorldsLevelsController.IsWorldLocked(3));
        Play.SaveScore("2-2", 5440);
        Assert.False(WorldsLevelsController.IsWorldLocked(3));
        Assert.Equal(45440, WorldsLevelsController.GetAchievedWorldScores(2));
        // No other level has a score in these saves, so the overall total equals world 2's total.
        Assert.Equal(45440, WorldsLevelsController.UpdateTotalScores());
    }

    [Fact]
    public void ProgressIsTheScoreOverTheMaximumCappedAtOne()
    {
        Play.NewSaves();
        Play.SaveScore("1-2", 780);
        // A score of 780 gives 0.5, so level 1-2's maximum under this rule is 1560. A score of
        // 99999 is capped at 1.
        Assert.Equal(0.5f, WorldsLevelsController.GetLevelAchieveProgress(1, 2));
        Play.SaveScore("1-2", 99999);
        Assert.Equal(1f, WorldsLevelsController.GetLevelAchieveProgress(1, 2));
        Assert.Equal(0f, WorldsLevelsController.GetLevelAchieveProgress(8, 1));
    }

    [Fact]
    public void ThePaidGameHasNoLocks()
    {
        Play.NewSaves();
        IsPaid.isPaid = true;
        try
        {
            Assert.False(WorldsLevelsController.IsWorldLocked(7));
            Assert.False(WorldsLevelsController.IsLevelLocked(7, 20));
        }
        finally
        {
            // The paid flag is static, so it is reset even when an assert fails, keeping it out of
            // later tests.
            IsPaid.isPaid = false;
        }
    }

    [Fact]
    public void TheMainMenuShowsEachWorldsScoreAndLock()
    {
        Play.NewSaves();
        Play.SaveScore("1-1", 21430);
        Play.Run("MainMenu", "wait 1\n");
        Transform world2 = GameObject.Find("World2").transform;
        // The label shows achieved over required, and world 2 has no saved score yet.
        Assert.Equal("0/45440", world2.Find("Scores").GetComponent<TextMesh>().text);
        Assert.False(world2.Find("Locked").renderer.enabled);
        Assert.True(GameObject.Find("World3").transform.Find("Locked").renderer.enabled);
        Assert.Equal("Progress4", GameObject.Find("World1").transform.Find("RequiredScoresBar").renderer.material.mainTexture.name);
    }
}
