using System;
using UnityEngine;

/// <summary>
/// The game as a player runs it: one command a line on standard input, what changed on screen after each.
/// </summary>
public static class Program
{
    public static int Main()
    {
        var host = new GameHost();
        if (!host.Boot())
        {
            Console.WriteLine("The game did not get ready.");
            return 1;
        }
        Console.WriteLine(host.Screen());
        string line;
        while (!HostLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            var shown = host.Run(line.Trim());
            if (shown != "")
                Console.WriteLine(shown);
        }
        host.Shutdown();
        return 0;
    }
}
