// Starts the game: scene 0, or the scene named or numbered on the command line, then reads one
// command a line from standard input until quit or the end of input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Boot(args.Length > 0 ? args[0] : "0");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            try
            {
                if (!Host.Run(line))
                    break;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("not understood: " + line);
            }
        }
        PlayerPrefs.Save();
    }
}
