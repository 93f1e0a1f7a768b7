// The start: plays Unity's part for the game's scripts. It loads a scene, then reads a player's
// commands, one a line, from standard input (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Loads the Game assembly so the scene can find its scripts, loads the first scene and runs
    /// one frame before reading any command. Commands are then read until end of input or until Run
    /// returns false for quit, and Host.Quit runs either way.
    /// </summary>
    public static void Main(string[] args)
    {
        // The game's scripts, which the scenes name.
        Assembly.Load("Game");
        // The first argument names the scene to start in; with no arguments the menu scene is
        // used.
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Menu_scene");
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // At most two parts: the command word and the rest of the line, so "drag Slider 0.5 1"
            // gives "drag" and "Slider 0.5 1". A blank line gives no words and is skipped.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string rest = words.Length > 1 ? words[1] : string.Empty;
            // Only parse and argument errors are reported and the loop goes on; any other
            // exception ends the program.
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

    /// <summary>
    /// Returns false only for quit. A command that acts on the game runs one frame afterwards so
    /// its effect is visible to the next command. For click, drag and type, that frame runs only
    /// when Host returns true.
    /// </summary>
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
                // KeyCode names are matched case-sensitively, as in "Space"; an unknown name
                // throws ArgumentException, which Main reports.
                Host.PressKey(Enum.Parse<KeyCode>(rest));
                Host.Frame();
                break;
            case "click":
                if (Host.Click(rest))
                {
                    Host.Frame();
                }
                break;
            case "drag":
                // Takes exactly a target and two numbers; any other count is reported as bad
                // arguments. The numbers use the invariant culture, so "0.5" is parsed with a
                // point.
                string[] drag = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (drag.Length != 3)
                {
                    throw new FormatException();
                }
                if (Host.Drag(drag[0], float.Parse(drag[1], CultureInfo.InvariantCulture), float.Parse(drag[2], CultureInfo.InvariantCulture)))
                {
                    Host.Frame();
                }
                break;
            case "type":
                // Without RemoveEmptyEntries, the text keeps its spaces: "Name Ann Lee" types "Ann
                // Lee" into Name. With no text, an empty string is typed.
                string[] typed = rest.Split(' ', 2);
                if (Host.Type(typed[0], typed.Length > 1 ? typed[1] : ""))
                {
                    Host.Frame();
                }
                break;
            case "screen":
                // Printed as returned, with no line break added.
                Console.Write(Host.ScreenText());
                break;
            case "scene":
                Console.WriteLine(SceneManager.GetActiveScene().name);
                break;
            case "quit":
                return false;
            default:
                // An unknown command is reported, and the loop keeps reading.
                Console.WriteLine("error: unknown command " + command);
                break;
        }
        return true;
    }
}
