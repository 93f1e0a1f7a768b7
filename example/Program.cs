// The start: plays Unity's part for the game's scripts. It loads a scene, then reads a player's
// commands, one a line, from standard input (see README.md).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Menu_scene");
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string rest = words.Length > 1 ? words[1] : string.Empty;
            try
            {
                if (!Run(words[0], rest))
                {
                    break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                Console.WriteLine("error: bad arguments for " + words[0] + ": " + rest);
            }
        }
        Host.Quit();
    }

    static bool Run(string command, string rest)
    {
        switch (command)
        {
            case "frames":
                Host.Frames(int.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "seconds":
                Host.Seconds(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "key":
                Host.PressKey(Enum.Parse<KeyCode>(rest));
                Host.Frame();
                break;
            case "scene":
                Console.WriteLine(SceneManager.GetActiveScene().name);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("error: unknown command " + command);
                break;
        }
        return true;
    }
}
