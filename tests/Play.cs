/*
 * Runs the example as a player would: a start at a scene, typed commands, and what it printed.
 * Each test starts with its own saves folder unless it names one, so a second start can see the
 * first one's saves.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string NewSaves()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
        Environment.SetEnvironmentVariable("UNITY_MICROPHONE_WAV", null);
        IsPaid.isPaid = false;
        return path;
    }

    public static string Run(string scene, string commands)
    {
        using (Session session = new Session(scene))
        {
            session.Type(commands);
            return session.End();
        }
    }

    // A start that is typed into step by step; Type returns what the game printed meanwhile.
    public class Session : IDisposable
    {
        TextWriter Console0 = Console.Out;
        StringWriter Output = new StringWriter();
        TextWriter Errors0 = Console.Error;
        public StringWriter Errors = new StringWriter();
        Host Game;
        int Read;

        public Session(string scene)
        {
            Console.SetOut(Output);
            Console.SetError(Errors);
            Game = new Host(scene);
        }

        public string Type(string commands)
        {
            foreach (string line in commands.Split('\n')) if (!Engine.QuitRequested) Game.Execute(line);
            string all = Output.ToString(), fresh = all.Substring(Read);
            Read = all.Length;
            return fresh;
        }

        public string End()
        {
            Game.Run(new StringReader(""));
            return Output.ToString();
        }

        public void Dispose()
        {
            Console.SetOut(Console0);
            Console.SetError(Errors0);
        }
    }

    // A swipe from the waiting chakram to a target, then the time the chakram takes to come back.
    public static string Throw(string target, float seconds = 0.2f)
    {
        return "drag ChakramPosition " + target + " " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\nwait 5\n";
    }

    public static string Repeat(string commands, int times)
    {
        return string.Concat(System.Linq.Enumerable.Repeat(commands, times));
    }

    // The saved count of an options item, as the game reads it.
    public static int ItemCount(int index)
    {
        return int.Parse(Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt("IC" + index), Encription.Encrypt("0"))));
    }

    public static int Count(string output, string text)
    {
        int n = 0;
        for (int at = output.IndexOf(text); at >= 0; at = output.IndexOf(text, at + text.Length)) n++;
        return n;
    }

    // What the room sounds like from the start: a 440 Hz tone from each start to each end second,
    // silence elsewhere, 16 kHz mono, as the microphone's setting names it.
    public static void Room(params float[] spans)
    {
        const int rate = 16000;
        float[] samples = new float[rate * 40];
        for (int k = 0; k + 1 < spans.Length; k += 2)
            for (int i = (int)(spans[k] * rate); i < (int)(spans[k + 1] * rate); i++)
                samples[i] = 0.5f * (float)Math.Sin(2 * Math.PI * 440 * i / rate);
        string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".wav");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        SaveListener.WriteWav(file, samples, 1, rate);
        Environment.SetEnvironmentVariable("UNITY_MICROPHONE_WAV", file);
    }

    // Saves a level's score the way the game does.
    public static void SaveScore(string level, int score)
    {
        Engine.Reset();
        PlayerPrefs.SetString(Encription.Encrypt(level), Encription.Encrypt(score.ToString()));
        PlayerPrefs.Save();
    }
}
