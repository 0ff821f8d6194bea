/*
 * The start: loads the scene named on the command line (MainMenu when none), then reads typed
 * commands from standard input, one a line, until the end of input or until the game quits.
 */
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "MainMenu");
        host.Run(Console.In);
    }
}
