/*
 * Plays the level scenes 2-1 and 1-1 in Play sessions. Throws are made by dragging from
 * ChakramPosition to a named object, and Play.Throw builds those commands for the one-call runs.
 * Assertions combine the tagged log with scene objects and the GameManagerController reached
 * through Game, whose penalty bonus grows as penalties are incurred while the floating score shows
 * them as negative. Play.SaveScore seeds a saved level score before a run, for the unlock and
 * record checks.
 */
using System;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// The manager is looked up anew on each access, so it follows scene reloads.
    /// </summary>
    static GameManagerController Game { get { return GameObject.Find("GameManager").GetComponent<GameManagerController>(); } }

    [Fact]
    public void CatapultStonesInThePenaltyZoneCostAPenaltyUntilItRunsOut()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            string output = session.Type("wait 12\n");
            Assert.Contains("[sound] CataPult: CataPultThrow", output);
            Assert.Contains("[sound] PenaltyZone: Penalty", output);
            // By 12 s at least 250 in penalties has been charged. By 32 s the total is exactly
            // 500, the catapult's target child is gone and the stone counter reads 0.
            Assert.True(Game.GetLevelPenaltyBonus() >= 250);
            session.Type("wait 20\nshow StonesCounter\n");
            Assert.Equal(500, Game.GetLevelPenaltyBonus());
            Assert.Null(GameObject.Find("CataPult").transform.Find(Tags.TargetTag));
            Assert.Equal("0", GameObject.Find("StonesLeft").GetComponent<TextMesh>().text);
        }
        using (Play.Session session = new Play.Session("2-1"))
        {
            // The level again, with its catapult's counter left out before the catapult starts.
            Engine.LoadScene("2-1");
            GameObject.Find("CataPult").GetComponent<CataPultController>().throwingObjectsCounter = null;
            // Even without the counter, the catapult must stop at the same 500 total and lose its
            // target.
            session.Type("wait 32\n");
            Assert.Equal(500, Game.GetLevelPenaltyBonus());
            Assert.Null(GameObject.Find("CataPult").transform.Find(Tags.TargetTag));
        }
    }

    [Fact]
    public void APenaltyBagSubtractsItsPenalty()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            // The drag lasts 0.2 s. The floating value shows -200, while the penalty bonus stores
            // the same amount as a positive 200.
            string output = session.Type("wait 1\ndrag ChakramPosition PenaltyBag 0.2\nwait 0.5\nshow ScoreValue(Clone)\nshow PenaltyBag\n");
            Assert.Contains("[show] ScoreValue(Clone): -200", output);
            Assert.Contains("[show] PenaltyBag: [PenaltyBagHit]", output);
            Assert.Equal(200, Game.GetLevelPenaltyBonus());
        }
    }

    [Fact]
    public void ThePrefabCreatorDropsBagsOnItsTimeline()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            // Bag counts are checked at 1.5 s, 2.5 s and 4.5 s of the level: 2, 3 and 4 bags.
            session.Type("wait 1.5\n");
            Assert.Equal(2, GameObject.FindObjectsOfType<BagController>().Length);
            session.Type("wait 1\n");
            Assert.Equal(3, GameObject.FindObjectsOfType<BagController>().Length);
            session.Type("wait 2\n");
            Assert.Equal(4, GameObject.FindObjectsOfType<BagController>().Length);
        }
    }

    [Fact]
    public void FlamesBreakAChakramAndANewOneComes()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            string output = session.Type("wait 1\n");
            // Throws are repeated, up to six times, until the flame burst is logged. Because
            // output is reassigned each round, only the last throw's log is checked.
            for (int i = 0; i < 6 && !output.Contains("[sound] Flames: FlameBurst"); i++) output = session.Type("drag ChakramPosition Flames 0.2\nwait 0.5\n");
            Assert.Contains("[sound] Flames: FlameBurst", output);
            // The broken chakram replaces the live one immediately. A new tagged chakram appears
            // within 3 s, and the broken one is removed about 4 s later.
            Assert.NotNull(GameObject.Find("BrokenChakram(Clone)"));
            Assert.Null(GameObject.FindGameObjectWithTag(Tags.ChakramTag));
            session.Type("wait 3\n");
            Assert.NotNull(GameObject.FindGameObjectWithTag(Tags.ChakramTag));
            session.Type("wait 4\n");
            Assert.Null(GameObject.Find("BrokenChakram(Clone)"));
        }
    }

    [Fact]
    public void AnExplosiveBreaksWhatIsNear()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            string output = session.Type("wait 1\ndrag ChakramPosition Barrel 0.2\nwait 1\n");
            Assert.NotNull(GameObject.Find("BarrelExplosion(Clone)"));
            Assert.Contains("[sound] Bag1: BagHit", output);
            // Only Bag1, which is close to the barrel, loses its target and becomes non-kinematic;
            // Bag2 keeps its target and Chain1 survives.
            Assert.Null(GameObject.Find("Bag1").transform.Find(Tags.TargetTag));
            Assert.False(GameObject.Find("Bag1").rigidbody.isKinematic);
            Assert.NotNull(GameObject.Find("Bag2").transform.Find(Tags.TargetTag));
            Assert.NotNull(GameObject.Find("Chain1"));
        }
    }

    [Fact]
    public void EachRocketExplodesBeforeTheFireworksGo()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            // Rockets whose bursts end before the other one has flown its random time.
            foreach (GameObject rocket in GameObject.Find("Fireworks").GetComponent<ExplosionController>().ParticlesNodes)
                rocket.particleSystem.duration = 0.1f;
            // With bursts shortened to 0.1 s, both rockets must bang within 6.5 s, and the
            // Fireworks object is gone by 11 s.
            string output = session.Type("wait 6.5\n");
            Assert.Contains("[sound] Rocket0: RocketBang", output);
            Assert.Contains("[sound] Rocket1: RocketBang", output);
            session.Type("wait 4.5\n");
            Assert.Null(GameObject.Find("Fireworks"));
        }
    }

    [Fact]
    public void HitsRingBellsChangeTagsAndBlinkingItemsComeAndGo()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            string output = session.Type("wait 1\ndrag ChakramPosition Bell 0.2\nwait 0.2\n");
            Assert.Contains("[sound] BellRing(Clone): BellRing", output);
            Assert.NotNull(GameObject.Find("BellSparks(Clone)"));
            Assert.NotNull(GameObject.Find("BellRing(Clone)"));
            session.Type("wait 1\n");
            // The ring object lives for less than one second.
            Assert.Null(GameObject.Find("BellRing(Clone)"));
            session.Type("wait 4\ndrag ChakramPosition Lamp 0.2\nwait 1\n");
            Assert.Equal("LitLamp", GameObject.Find("Lamp").tag);
            bool hidden = false, shown = false;
            // Samples the ghost bag every 0.5 s for 20 s. hidden latches once both collider and
            // renderer are off, and shown counts only after that, needing the collider back on and
            // full alpha.
            for (int i = 0; i < 40; i++)
            {
                session.Type("wait 0.5\n");
                GameObject ghost = GameObject.Find("GhostBag");
                hidden |= !ghost.collider.enabled && !ghost.renderer.enabled;
                shown |= hidden && ghost.collider.enabled && ghost.renderer.material.color.a >= 1;
            }
            Assert.True(hidden && shown);
        }
    }

    [Fact]
    public void TheLevelIsDressedAndTheThrownChakramLeavesATrail()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            string output = session.Type("wait 1\ndrag ChakramPosition Bag1 0.2\nwait 0.5\n");
            // The path line needs more than one point, and exactly one floating score exists after
            // the hit.
            Assert.True(GameObject.Find("Path").GetComponent<LineRenderer>().Positions.Length > 1);
            Assert.True(GameObject.Find("Trail").GetComponent<TrailRenderer>().enabled);
            Assert.Equal(1, GameObject.FindObjectsOfType<ScoreValueController>().Length);
            Assert.NotNull(GameObject.Find("ScoreValue(Clone)"));
            output += session.Type("wait 2\n");
            // The score is fading by 2 s and destroyed by 4 s.
            Assert.True(GameObject.Find("ScoreValue(Clone)").renderer.material.color.a < 1);
            output += session.Type("wait 2\n");
            Assert.Null(GameObject.Find("ScoreValue(Clone)"));

            // The static dressing checks cover the turning blades, a seat swing between 4 and 31
            // degrees, fixed rope endpoints, a level label facing the camera within 1 degree, the
            // scoreboard placed on Board_16_10, a Flag without RandomStartAnimation, Smoke capped
            // at 200 particles without its mobile settings component, and no DesktopHint.
            Assert.NotEqual(0f, GameObject.Find("Blades").transform.eulerAngles.z);
            float swing = GameObject.Find("Seat").transform.eulerAngles.z;
            Assert.True(swing >= 4 && swing <= 31, "swing " + swing);
            Vector3[] rope = GameObject.Find("Rope").GetComponent<LineRenderer>().Positions;
            Assert.Equal(new Vector3(-8, 6, 8), rope[0]);
            Assert.Equal(new Vector3(8, 6, 8), rope[1]);
            Transform label = GameObject.Find("LevelLabel").transform;
            Assert.True(Vector3.Angle(label.forward, Camera.main.transform.position - label.position) < 1);
            Assert.Equal(GameObject.Find("Board_16_10").transform.position, GameObject.Find("Scoreboard").transform.position);
            Assert.Null(GameObject.Find("Flag").GetComponent<RandomStartAnimation>());
            Assert.Equal(200, GameObject.Find("Smoke").particleSystem.maxParticles);
            Assert.Null(GameObject.Find("Smoke").GetComponent<ParticlesMobileSettings>());
            Assert.Null(GameObject.Find("DesktopHint"));
            // The bird sound repeats: at least once in the first 2.5 s and at least twice in the
            // next 10 s.
            Assert.True(Play.Count(output, "[sound] Birds: Birds") >= 1);
            Assert.True(Play.Count(session.Type("wait 10\n"), "[sound] Birds: Birds") >= 2);
        }
    }

    [Fact]
    public void TheSwingKeepsToItsLimitsInItsOwnSpaceUnderATurnedParent()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("2-1"))
        {
            // The parent is turned 40 degrees about z and the lower limit is set to -20. The seat
            // is sampled for 12 s, and its local angle must stay between about -20 and 30.
            GameObject.Find("Swing").transform.rotation = Quaternion.Euler(0, 0, 40);
            GameObject.Find("Swing").GetComponent<LocalLimitedRotationController>().MinRotation[0].z = -20;
            float low = 180, high = -180;
            for (int i = 0; i < 120; i++)
            {
                session.Type("wait 0.1\n");
                // DeltaAngle maps 0..360 to -180..180, so -20 reads as -20 rather than 340 and Min
                // and Max compare correctly.
                float z = Mathf.DeltaAngle(0, GameObject.Find("Seat").transform.localRotation.eulerAngles.z);
                low = Math.Min(low, z);
                high = Math.Max(high, z);
            }
            Assert.InRange(low, -21, -19);
            Assert.InRange(high, 29, 31);
        }
    }

    [Fact]
    public void TheFinalScoreCountsRemainingChakramsOnlyAboveTheMinimumAndNeverGoesBelowZero()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("1-1"))
        {
            session.Type("wait 1\n");
            Game.AddScore(100, Vector3.zero);
            // With 100 points, no remaining chakrams are counted and the final score is just 100.
            Assert.Equal(0, Game.GetRemainChakramsCount());
            Assert.Equal(100, Game.GetCalculatedLevelFinalScore());
            Game.AddScore(50, Vector3.zero);
            Game.AddBonusScore(50, Vector3.zero);
            Assert.Equal(7, Game.GetRemainChakramsCount());
            // After 50 more points and a 50 bonus, 7 chakrams count at 200 each: 150 + 50 + 1400 =
            // 1600. A 250 penalty lowers it to 1350, and a 5000 penalty clamps it at 0.
            Assert.Equal(150 + 50 + 7 * 200, Game.GetCalculatedLevelFinalScore());
            Game.AddPenaltyBonus(250, Vector3.zero);
            Assert.Equal(150 + 50 + 7 * 200 - 250, Game.GetCalculatedLevelFinalScore());
            Game.AddPenaltyBonus(5000, Vector3.zero);
            Assert.Equal(0, Game.GetCalculatedLevelFinalScore());
        }
    }

    [Fact]
    public void NextLevelIsLockedBelowTheRequiredScore()
    {
        Play.NewSaves();
        // A saved score of 199 keeps the next level locked and shows the locked particles; 200
        // lets the NextLevel tap load Premium.
        Play.SaveScore("1-1", 199);
        using (Play.Session session = new Play.Session("1-1"))
        {
            string output = session.Type("wait 1\nkey Escape\nwait 1\ntap NextLevel\nwait 1\n");
            Assert.NotNull(GameObject.Find("NextLevelLockedParticles(Clone)"));
            Assert.DoesNotContain("[scene] Premium", output);
        }
        Play.SaveScore("1-1", 200);
        string unlocked = Play.Run("1-1", "wait 1\nkey Escape\nwait 1\ntap NextLevel\nwait 1\n");
        Assert.Contains("[scene] Premium", unlocked);
    }

    [Fact]
    public void ABetterScoreIsSavedAndAWorseOneIsNot()
    {
        Play.NewSaves();
        Play.SaveScore("1-1", 5000);
        // Five throws give a level total that still counts up, but since it does not beat 5000, no
        // NewRecord sound plays and the saved score stays 5000.
        string output = Play.Run("1-1", "wait 1\n" + Play.Throw("Bag1") + Play.Throw("Bag1") + Play.Throw("Bag2") + Play.Throw("Bag2") + Play.Throw("Chain3") + "wait 3\n");
        Assert.Contains("[sound] TotalScores: Counting", output);
        Assert.DoesNotContain("[sound] NewRecord", output);
        Assert.Equal(5000, WorldsLevelsController.GetLevelAchievedScore(1, 1));
    }
}
