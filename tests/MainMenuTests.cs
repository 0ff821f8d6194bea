/*
 * Drives the main menu through Play, as a player would, and checks two things: the lines the game
 * printed (sound, scene, url, ad, vibrate and quit) and the Unity objects it left behind. Each
 * test first calls Play.NewSaves, so it starts from an empty saves folder with the paid flag off.
 * A second Play.Run in the same test therefore reads the first start's saves. A Session is used
 * where output must be checked between steps, because its Type returns only what was printed since
 * the previous call.
 */
using System;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void TappingAnUnlockedWorldPlaysItsEffectsThenOpensIt()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("MainMenu"))
        {
            // One second after the tap, the click sound is printed and the camera animation is
            // still playing, but World1 has not been loaded yet. This shows the scene change waits
            // for the effects.
            string output = session.Type("wait 1\ntap World1\nwait 1\n");
            Assert.Contains("[sound] Worlds: ButtonClick", output);
            Assert.True(Camera.main.animation.isPlaying);
            Assert.DoesNotContain("[scene] World1", output);
            // Type returns only new output, so the scene line showing up here means the load
            // happened during this extra second.
            Assert.Contains("[scene] World1", session.Type("wait 1\n"));
        }
    }

    [Fact]
    public void TappingALockedWorldVibratesAndShowsTheLockedParticles()
    {
        Play.NewSaves();
        // In fresh saves, World2 behaves as locked, so tapping it vibrates instead of clicking.
        string output = Play.Run("MainMenu", "wait 1\ntap World2\nwait 1\n");
        Assert.Contains("[vibrate]", output);
        Assert.DoesNotContain("ButtonClick", output);
        // "(Clone)" is the name Unity gives an instantiated copy, so this finds the spawned locked
        // particles.
        Assert.NotNull(GameObject.Find("LockedParticles(Clone)"));
    }

    [Fact]
    public void DraggingTurnsTheRingThatSettlesFacingAWorldWithItsEffects()
    {
        Play.NewSaves();
        Play.Run("MainMenu", "wait 1\ndrag World1 World2 0.3\nwait 6\n");
        float angle = GameObject.Find("Worlds").transform.eulerAngles.y;
        // The ring holds seven worlds, so each one sits 360/7 ≈ 51.43 degrees from the next.
        float step = 360f / 7;
        // This is the distance to the nearest world position, measured in steps. For example, 52
        // degrees gives 52/51.43 ≈ 1.011, so the offset is 0.011 and offset*step ≈ 0.57 degrees,
        // which passes the check.
        float offset = Math.Abs(angle / step - (float)Math.Round(angle / step));
        Assert.True(offset * step < 1.5f, "settled at " + angle);
        // An angle near 0 would also pass the settling check, so this makes sure the drag actually
        // moved the ring.
        Assert.True(angle > 1 && angle < 359, "the ring did not turn");
        // The nearest step picks the world that should glow. For example, 308.57 degrees rounds to
        // 6, and 6%7+1 gives World7. An angle near 360 rounds to 7, which wraps to World1.
        int facing = ((int)Math.Round(angle / step)) % 7 + 1;
        Assert.True(GameObject.Find("World" + facing).transform.Find("Glow").particleSystem.enableEmission);
    }

    [Fact]
    public void AGlowStartedAgainWhileItBlinksKeepsItsTiming()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("MainMenu"))
        {
            session.Type("wait 1\ntap MusicButton\ntap MusicButton\ntap MusicButton\ntap MusicButton\n");
            ParticleSystem glow = GameObject.Find("World1").transform.Find("Glow").particleSystem;
            int frames = 0, runs = 0;
            // The test steps 600 frames by hand and measures each run of frames during which
            // emission stays on, checking the run as soon as it ends.
            for (int i = 0; i < 600; i++)
            {
                Engine.Frame();
                if (glow.enableEmission) frames++;
                else if (frames > 0)
                {
                    // Each blink is on for at least 0.15 s; the first may have begun before.
                    Assert.True(runs++ == 0 || frames >= 9, "on for " + frames + " frames");
                    frames = 0;
                }
            }
            // A run still on at the last frame is never counted. More than ten finished runs shows
            // the blinking kept going after the repeated taps.
            Assert.True(runs > 10);
        }
    }

    [Fact]
    public void SettingsAreSwitchedSavedAndAppliedAtTheNextStart()
    {
        Play.NewSaves();
        string output = Play.Run("MainMenu", "wait 1\ntap VibrationButton\nwait 1\ntap MediumQuality\nwait 1\ntap SoundButton\nwait 1\n");
        // The sound toggle sets the listener volume to 0, and the medium choice is quality level
        // 1.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        // NewSaves is not called again, so this start reads what the previous one saved.
        output = Play.Run("MainMenu", "wait 1\n");
        Assert.Equal(0f, AudioListener.volume);
        Assert.DoesNotContain("[sound]", output);
        Assert.True(GameObject.Find("VibrationOff").renderer.enabled);
        Assert.False(GameObject.Find("VibrationOn").renderer.enabled);
        Assert.True(GameObject.Find("MediumQualityCheck").renderer.enabled);
        Assert.False(GameObject.Find("LowQualityCheck").renderer.enabled);

        // Vibration is switched back on and buzzes at once, while the saved sound-off setting
        // still keeps every sound line out of the output.
        output = Play.Run("MainMenu", "wait 1\ntap VibrationButton\nwait 1\n");
        Assert.Contains("[vibrate]", output);
        Assert.DoesNotContain("[sound]", output);
    }

    [Fact]
    public void MusicIsSwitchedOffAndStaysOffAtTheNextStart()
    {
        Play.NewSaves();
        Play.Run("MainMenu", "wait 1\ntap MusicButton\nwait 1\n");
        Assert.False(GameObject.Find("Music").audio.enabled);
        string output = Play.Run("MainMenu", "wait 1\ntap World1\nwait 3\n");
        Assert.Contains("[sound] Worlds: ButtonClick", output);
        Assert.Contains("[scene] World1", output);
        // No printed line mentions Music, even though the click sound and the scene change still
        // happen.
        Assert.DoesNotContain("Music", output);
        Assert.False(GameObject.Find("Music").audio.enabled);
        Assert.False(GameObject.Find("Music").audio.isPlaying);
    }

    [Fact]
    public void LinksOpenTheirPagesAfterTheButtonSound()
    {
        Play.NewSaves();
        string output = Play.Run("MainMenu", "wait 1\ntap FaceBook\nwait 1\ntap RateMeButton\nwait 1\ntap RemoveAddButton\nwait 1\ntap Twitter_Button\nwait 1\n");
        string[] lines = output.Split('\n');
        int click = Array.FindIndex(lines, l => l.Contains("ButtonClick"));
        int page = Array.FindIndex(lines, l => l.StartsWith("[url] https://www.facebook.com/pages/"));
        // FindIndex gives the first matching line, so the Facebook page must be printed after the
        // first click sound.
        Assert.True(click >= 0 && page > click);
        // The store links are read from PremiumController, so these checks follow whatever values
        // it holds.
        Assert.Contains("[url] " + PremiumController.AndroidFreeLink, output);
        Assert.Contains("[url] " + PremiumController.AndroidPaidLink, output);
        Assert.Contains("[url] https://twitter.com/studio_example", output);
    }

    [Fact]
    public void TheBackKeyShowsAnAdAndExits()
    {
        Play.NewSaves();
        string output = Play.Run("MainMenu", "wait 1\nkey Escape\ntap World1\n");
        // Once Escape requests a quit, Type skips the remaining lines, so the World1 tap never
        // runs and prints no click.
        Assert.EndsWith("[quit]", output.Trim());
        Assert.DoesNotContain("ButtonClick", output);
        output = Play.Run("Menu", "key Escape\ntap Loader\nwait 2\n");
        Assert.Contains("[ad] StartApp ad loaded", output);
        Assert.EndsWith("[ad] StartApp ad shown before exit\n[quit]", output.Trim());

        PremiumController.NextLevel = "1-2";
        output = Play.Run("Premium", "wait 1\nkey Escape\nwait 20\n");
        Assert.Contains("[ad] StartApp ad loaded", output);
        Assert.EndsWith("[ad] StartApp ad shown before exit\n[quit]", output.Trim());
        output = Play.Run("Standard", "wait 1\npause\nresume\n");
        Assert.Contains("[ad] StartApp home ad\n", output);
        // Play.Count counts non-overlapping matches, so this start must have printed exactly two
        // load lines.
        Assert.Equal(2, Play.Count(output, "[ad] StartApp ad loaded"));
    }
}
