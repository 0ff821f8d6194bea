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
        IsPaid.isPaid = false;
        return path;
    }

    public static string Run(string scene, string commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            new Host(scene).Run(new StringReader(commands));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // Saves a level's score the way the game does.
    public static void SaveScore(string level, int score)
    {
        Engine.Reset();
        PlayerPrefs.SetString(Encription.Encrypt(level), Encription.Encrypt(score.ToString()));
        PlayerPrefs.Save();
    }
}
