/*
 * Each test starts with fresh saves from Play.NewSaves. It then plays a scene with a script of
 * commands (wait, tap, drag, key, show), either in one call through Play.Run or step by step in a
 * Play.Session inside a using block. Assertions read the returned log, whose lines are tagged
 * [sound], [scene], [ad], [gallery], [show] and so on, and also inspect objects found by name in
 * the scene left loaded. Character and State read the animator of the object named Character.
 * Encode drives video making until the gallery tag appears, and Probe runs ffprobe on the
 * resulting file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    /// <summary>
    /// The object is looked up on every access, so it always refers to whatever scene the current
    /// session has loaded.
    /// </summary>
    static Animator Character { get { return GameObject.Find("Character").GetComponent<Animator>(); } }
    /// <summary>
    /// Only animator layer 0 is checked, and IsName needs the exact state name.
    /// </summary>
    static bool State(string name) { return Character.GetCurrentAnimatorStateInfo(0).IsName(name); }

    [Fact]
    public void TheLoaderOpensTheChosenSceneAfterItsBoxAndEscapeQuits()
    {
        Play.NewSaves();
        // The box sound is already logged half a second after the tap, but the scene change is
        // not; the next run shows that one second is enough for Standard, while HD is given 1.5
        // seconds.
        string output = Play.Run("Loader", "wait 1\ntap standard\nwait 0.5\n");
        Assert.Contains("[sound] Loader: BoxOpen", output);
        Assert.DoesNotContain("[scene] Standard", output);
        Assert.Contains("[scene] Standard", Play.Run("Loader", "wait 1\ntap standard\nwait 1\n"));
        Assert.Contains("[scene] HD", Play.Run("Loader", "wait 1\ntap hd\nwait 1.5\n"));
        // Escape comes before the tap, so the log must end with [quit] and the later tap must not
        // load HD.
        output = Play.Run("Loader", "key Escape\ntap hd\nwait 2\n");
        Assert.EndsWith("[quit]", output.Trim());
        Assert.DoesNotContain("[scene] HD", output);
    }

    [Fact]
    public void SettingsChooseTheRecordingQualityAndKeepIt()
    {
        Play.NewSaves();
        // Tapping high without opening settings first leaves the recording texture 320 wide; only
        // the tap made through the settings panel switches it to 640.
        Play.Run("Standard", "wait 1\ntap high\nwait 0.5\n");
        Assert.Equal(320, GameObject.Find("RecordingCamera").camera.targetTexture.width);
        string output = Play.Run("Standard", "wait 1\ntap settings\nwait 0.5\ntap high\nwait 0.5\nshow Settings\n");
        Assert.Contains("[sound] Settings: SettingsClick", output);
        Assert.Contains("[show] low: [UnCheck]\n[show] high: [Check]", output);
        Assert.Equal(640, GameObject.Find("RecordingCamera").camera.targetTexture.width);
        // A new session records four seconds after the change, and ffprobe must report a 640x480
        // video stream, so the chosen quality carries over between sessions.
        using (Play.Session session = new Play.Session("Standard"))
        {
            session.Type("wait 1\ntap Button-Record\nwait 4\ntap Button-Record\nwait 2\n");
            Encode(session);
            Assert.StartsWith("video,640,480\n", Probe(ImageSeriesCreator.GetVideoOutputPath()));
        }
    }

    [Fact]
    public void TheMenuLoadsTheSceneNamedByTheTappedObject()
    {
        Play.NewSaves();
        string output = Play.Run("Menu", "wait 1\ntap Loader\nwait 0.5\n");
        Assert.Contains("[sound] Menu: MenuSelect", output);
        Assert.DoesNotContain("[scene] Loader", output);
        Assert.Contains("[scene] Loader", Play.Run("Menu", "wait 1\ntap Loader\nwait 1\n"));
    }

    [Fact]
    public void TheCharacterRepeatsWhatItHeardWithLipSyncThenStands()
    {
        Play.NewSaves();
        Play.Room(4, 5.5f);
        using (Play.Session session = new Play.Session("Standard"))
        {
            // After six seconds the character is already Listening, but nothing it heard has been
            // played back yet.
            string output = session.Type("wait 6\n");
            Assert.True(State("Listening"));
            Assert.DoesNotContain("[sound] Character: Microphone", output);
            float signal = 0;
            // Signal is sampled every 0.1 s for six seconds and only its maximum is kept, because
            // the level changes from frame to frame during playback.
            for (int i = 0; i < 60; i++)
            {
                output += session.Type("wait 0.1\n");
                signal = Math.Max(signal, Character.GetFloat("Signal"));
            }
            Assert.Contains("[sound] Character: Microphone", output);
            Assert.True(signal > 0.5f, "signal " + signal);
            Assert.Equal(1.5f, GameObject.Find("Character").audio.pitch);
            Assert.True(State("standing"));
            Assert.True(GameObject.Find("PitchFix").audio.enabled);
            Assert.Equal(1.7f, GameObject.Find("PitchFix").audio.pitch);
        }
    }

    [Fact]
    public void SilenceIsNotRepeatedAndSpeechOnlyAfterAPause()
    {
        Play.NewSaves();
        // Without a Play.Room call, fifteen seconds pass with no playback at all.
        Assert.DoesNotContain("[sound] Character: Microphone", Play.Run("Standard", "wait 15\n"));
        Play.Room(4, 14);
        using (Play.Session session = new Play.Session("Standard"))
        {
            // With Play.Room(4, 14), nothing is played back by 14 s and the character is still
            // listening; by 17 s the playback has happened.
            Assert.DoesNotContain("[sound] Character: Microphone", session.Type("wait 14\n"));
            Assert.True(State("Listening"));
            Assert.Contains("[sound] Character: Microphone", session.Type("wait 3\n"));
        }
    }

    [Fact]
    public void IdleAnimationsPlayWhenNobodyTouchesItTheEyesMoveAndAnAdComesEveryInterval()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("Standard"))
        {
            // At 19 seconds with no touches, the zip sound has played, the Idle3 state is running
            // and the Eye float has moved from zero.
            string output = session.Type("wait 19\n");
            Assert.Contains("[sound] Zip: Zip", output);
            Assert.True(State("Idle3"));
            Assert.NotEqual(0f, Character.GetFloat("Eye"));
            output = session.Type("tap Body\nwait 1\n");
            Assert.True(State("standing"));
            Assert.DoesNotContain("FallAngryTalking", output);
            // No ad appears between 20 s and 170 s of the session, and exactly one appears between
            // 170 s and 190 s.
            Assert.Equal(0, Play.Count(session.Type("wait 150\n"), "[ad] an ad is shown"));
            Assert.Equal(1, Play.Count(session.Type("wait 20\n"), "[ad] an ad is shown"));
        }
    }

    [Fact]
    public void TouchesKickPunchSlapJumpAndFall()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("Standard"))
        {
            session.Type("wait 4\n");
            Assert.Contains("[sound] LegHit", session.Type("tap LeftLeg\nwait 3\n"));
            Assert.Contains("[sound] FacePunch: FacePunch", session.Type("tap Head\nwait 1\ntap Head\nwait 2\n"));
            // This is a horizontal swipe from x 200 to x 600 at y 268 over 0.1 s, which produces
            // the slap rather than a touch on a body part.
            Assert.Contains("[sound] Slap: Slap", session.Type("drag 200,268 600,268 0.1\nwait 1\n"));
            // Two taps on RightLeg 0.2 s apart produce the jump.
            Assert.Contains("[sound] Yahoo: Yahoo", session.Type("wait 2\ntap RightLeg\nwait 0.2\ntap RightLeg\nwait 0.2\n"));
            // A Body tap after this sequence causes the fall. The "[log] difference" line goes to
            // session.Errors and not into the returned log.
            string output = session.Type("wait 3\ntap Body\nwait 1\n");
            Assert.Contains("[sound] FallAngryTalking: FallAngryTalking", output);
            Assert.DoesNotContain("[log]", output);
            Assert.Contains("[log] difference ", session.Errors.ToString());
            Assert.Contains("[sound] Birds: Birds", output);
            Assert.Contains("[sound] Ground: GroundHit", output);
            // The birds are shown after the fall and hidden again within two seconds.
            Assert.True(GameObject.Find("Birds").renderer.enabled);
            session.Type("wait 2\n");
            Assert.False(GameObject.Find("Birds").renderer.enabled);
        }
    }

    /// <summary>
    /// Runs ffprobe and prints one CSV line per stream (codec type, then width and height when
    /// present) followed by the format duration, with no section prefixes. A video stream therefore
    /// reads "video,W,H", an audio stream is expected to read just "audio", and the last line is
    /// the duration.
    /// </summary>
    static string Probe(string video)
    {
        ProcessStartInfo info = new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_type,width,height:format=duration -of csv=p=0 \"" + video + "\"")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        using (Process p = Process.Start(info))
        {
            // Standard output is read to the end before WaitForExit, so a full pipe cannot leave
            // both processes waiting on each other.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    static string Encode(Play.Session session)
    {
        string output = session.Type("tap Button-Make\n");
        // Polls every 0.5 s, showing Progress each time, for at most 120 rounds (60 s of play). It
        // stops as soon as [gallery] is logged. A timeout is not reported here; callers detect it
        // through their own assertions.
        for (int i = 0; i < 120 && !output.Contains("[gallery]"); i++) output += session.Type("wait 0.5\nshow Progress\n");
        return output;
    }

    [Fact]
    public void ARecordingIsPreviewedMadeIntoAVideoWithItsSoundPlayedAndShared()
    {
        // NewSaves returns the saves root, and the video must be written under its sdcard folder.
        string saves = Play.NewSaves();
        Play.Room(4, 5.5f);
        using (Play.Session session = new Play.Session("Standard"))
        {
            string output = session.Type("wait 3\ntap Button-Record\nwait 6\ntap Button-Record\nwait 2\n");
            Assert.Contains("[sound] Main Camera: record", output);
            Assert.True(File.Exists(SaveListener.GetRecordPath()));
            output = Encode(session);
            string video = ImageSeriesCreator.GetVideoOutputPath();
            Assert.Contains("[gallery] " + video, output);
            Assert.StartsWith(Path.Combine(saves, "sdcard"), video);
            output = session.Type("tap Button-Play\nwait 0.5\ntap Button-Share\nwait 0.5\n");
            Assert.Contains("[movie] " + video, output);
            Assert.Contains("[share] " + video, output);
            // RemoveEmptyEntries drops the empty string left by the trailing newline, so the last
            // element is the duration.
            string[] probe = Probe(video).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("video,320,240", probe);
            Assert.Contains("audio", probe);
            // InvariantCulture is used because ffprobe always writes a decimal point, whatever the
            // machine's locale.
            float length = float.Parse(probe[probe.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
            // The video length must match PlayInterval within 0.2 s, and PlayInterval must be
            // about seven seconds for this six-second gap between the two Record taps.
            Assert.InRange(length, SaveListener.PlayInterval() - 0.2f, SaveListener.PlayInterval() + 0.2f);
            Assert.InRange(SaveListener.PlayInterval(), 6.8f, 7.2f);
        }
    }

    [Fact]
    public void MakingShowsProgressUpToEightyForFramesThenTheEncoderEstimate()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("HD"))
        {
            // Make is tapped twice before Encode taps it again, and once more afterwards. The
            // output from Encode onwards must still contain exactly one [gallery] line and end in
            // button state 4.
            session.Type("wait 3\ntap Button-Record\nwait 20\ntap Button-Record\nwait 2\ntap Button-Make\nwait 0.5\ntap Button-Make\nwait 3\n");
            string output = Encode(session);
            output += session.Type("tap Button-Make\nwait 2\n");
            Assert.Equal(1, Play.Count(output, "[gallery]"));
            Assert.Equal(4, GameObject.Find("RecordingButtons").GetComponent<Animator>().GetInteger("State"));
            List<int> values = new List<int>();
            foreach (string line in output.Split('\n'))
                if (line.StartsWith("[show] Progress: ") && line.EndsWith("%")) values.Add(int.Parse(line.Substring(17).TrimEnd('%')));
            Assert.True(values.Count >= 3);
            // At least one reading must fall strictly between 0 and 80. The readings must never
            // decrease, must end at or below 100, and the text must be empty once making has
            // finished.
            Assert.Contains(values, v => v > 0 && v < 80);
            for (int i = 1; i < values.Count; i++) Assert.True(values[i] >= values[i - 1]);
            Assert.True(values[values.Count - 1] <= 100);
            Assert.Equal("", GameObject.Find("Progress").GetComponent<TextMesh>().text);
        }
    }

    [Fact]
    public void TheCountdownShowsTheLastTenSecondsOfARecording()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("Standard"))
        {
            // Recording runs for 49 s and the TimeOut child is still inactive. At 51 s it reads
            // "9", and at 61 s it reads "0" and the buttons are back in state 0.
            session.Type("wait 3\ntap Button-Record\nwait 49\n");
            Assert.False(GameObject.Find("RecordingButtons").transform.Find("TimeOut").gameObject.activeSelf);
            session.Type("wait 2\n");
            Assert.Equal("9", GameObject.Find("TimeOut").GetComponent<TextMesh>().text);
            session.Type("wait 10\n");
            Assert.Equal("0", GameObject.Find("TimeOut").GetComponent<TextMesh>().text);
            Assert.Equal(0, GameObject.Find("RecordingButtons").GetComponent<Animator>().GetInteger("State"));
        }
    }

    [Fact]
    public void CancelUndoesThePreviewAndTheMakingAndEscapeWithNothingToUndoLeaves()
    {
        string saves = Play.NewSaves();
        using (Play.Session session = new Play.Session("Standard"))
        {
            // Cancel during a recording returns the buttons to state 1; recording again moves them
            // to state 2, and a second Cancel logs an ad, returns them to state 0 and stops the
            // camera audio.
            session.Type("wait 3\ntap Button-Record\nwait 2\ntap Button-Cancel\nwait 1\n");
            Assert.Equal(1, GameObject.Find("RecordingButtons").GetComponent<Animator>().GetInteger("State"));
            session.Type("tap Button-Record\nwait 2\n");
            Assert.Equal(2, GameObject.Find("RecordingButtons").GetComponent<Animator>().GetInteger("State"));
            string output = session.Type("tap Button-Cancel\nwait 1\n");
            Assert.Contains("[ad] an ad is shown", output);
            Assert.Equal(0, GameObject.Find("RecordingButtons").GetComponent<Animator>().GetInteger("State"));
            Assert.False(GameObject.Find("Main Camera").audio.isPlaying);

            session.Type("tap Button-Record\nwait 2\ntap Button-Record\nwait 2\ntap Button-Make\nwait 1.05\n");
            // Escape 1.05 s into making undoes it: nothing reaches the gallery, the scene stays,
            // no png is left in the saves folder and the buttons return to state 0.
            output = session.Type("key Escape\nwait 3\n");
            Assert.DoesNotContain("[gallery]", output);
            Assert.DoesNotContain("[scene] Loader", output);
            Assert.Empty(Directory.GetFiles(saves, "*.png"));
            Assert.Equal(0, GameObject.Find("RecordingButtons").GetComponent<Animator>().GetInteger("State"));

            // With nothing left to undo, Escape shows an ad and then loads Loader, in that order.
            output = session.Type("key Escape\nwait 1\n");
            Assert.Contains("[ad] an ad is shown\n[scene] Loader", output);
        }
    }

    [Fact]
    public void TheFaceBookButtonInvitesAndMixPlaysWithItsButtonAtItsOwnRate()
    {
        Play.NewSaves();
        string output = Play.Run("Standard", "wait 1\ntap Button-FaceBook\nwait 0.5\ntap 250 30\nwait 0.5\n");
        // The invite URL in the log carries the escaped message, followed directly by
        // redirect_uri.
        Assert.Contains("&message=" + Uri.EscapeDataString("Select your character") + "&redirect_uri=", output);
        Assert.Contains("[sound] MixPlayer: Mixed", output);
        Assert.Equal(MainCharacter.SamplesFrequency, AudioSettings.outputSampleRate);

        Play.Room(4, 5.5f);
        using (Play.Session session = new Play.Session("Standard"))
        {
            Mix mix = GameObject.Find("Main Camera").GetComponent<Mix>();
            mix.StartRecording();
            session.Type("wait 12\n");
            // GetData fills interleaved channels, so the buffer needs samples times channels
            // entries.
            float[] recorded = new float[mix.AudioSourceRef.clip.samples * mix.AudioSourceRef.clip.channels];
            mix.AudioSourceRef.clip.GetData(recorded, 0);
            Assert.Contains(recorded, s => s != 0);
        }
    }

    [Fact]
    public void FractionConverterFindsTheNearestFraction()
    {
        // A whole part is written before the fraction with a space, a whole number still gets
        // "0/1", and the second argument is a tolerance: 0.3 with 0.05 gives 1/3.
        Assert.Equal("1/2", FractionConverter.DoubleToFraction(0.5));
        Assert.Equal("1 1/4", FractionConverter.DoubleToFraction(1.25));
        Assert.Equal("1/3", FractionConverter.DoubleToFraction(1.0 / 3));
        Assert.Equal("2 5/7", FractionConverter.DoubleToFraction(2 + 5.0 / 7));
        Assert.Equal("1/3", FractionConverter.DoubleToFraction(0.3, 0.05));
        Assert.Equal("2 0/1", FractionConverter.DoubleToFraction(2));
    }

    /// <summary>
    /// Records the value of GetMouseXAxis once per frame, so the test can compare a whole sequence
    /// of readings.
    /// </summary>
    class AxisReader : MonoBehaviour
    {
        public InputSettingsController Axis = new InputSettingsController();
        public List<float> Values = new List<float>();
        void Update() { Values.Add(Axis.GetMouseXAxis()); }
    }

    [Fact]
    public void TheMouseXAxisFollowsTheFingerFromWhereItLands()
    {
        Play.NewSaves();
        using (Play.Session session = new Play.Session("Menu"))
        {
            AxisReader reader = new GameObject("Reader").AddComponent<AxisReader>();
            // One frame lets the reader start, and its values are then cleared so only the
            // scripted frames count.
            Engine.Frame();
            reader.Values.Clear();
            float[] xs = { 100, 130, 120, 120 };
            for (int i = 0; i < xs.Length; i++)
            {
                Input.SetMouse(new Vector3(xs[i], 50, 0), true);
                Engine.Frame();
            }
            Input.SetMouse(new Vector3(120, 50, 0), false);
            Engine.Frame();
            Engine.Frame();
            // The readings are frame-to-frame differences of x while the finger is down: 0 where
            // it lands, then +30 and -10, then 0 while it holds still; after release, both frames
            // read 0.
            Assert.Equal(new float[] { 0, 30, -10, 0, 0, 0 }, reader.Values.ToArray());
        }
    }
}
