// The start: reaches the main menu, then runs one typed command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        GameHost.Start();
        Console.WriteLine(GameHost.Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit")
            {
                break;
            }
            if (line.Length > 0)
            {
                Console.WriteLine(GameHost.Command(line));
            }
        }
        GameHost.Stop();
    }
}
