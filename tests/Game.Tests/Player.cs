using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What a player does at the start: scenes load, taps, keys, and reading the screen.
    /// </summary>
    internal static class Player
    {
        /// <summary>
        /// The start for a player past the tutorial: Menu_scene loads and the hangar settles.
        /// </summary>
        internal static void OpenHangar()
        {
            // The game's scripts, which the scene names, as the start loads them.
            Assembly.Load("Game");
            // A player who has been through the tutorial.
            Dordevel.SavePrefs.Init();
            TutorialIntroController.IsComplete = true;
            SceneManager.LoadScene("Menu_scene");
            Host.Frames(30);
        }

        internal static void Tap(string path, int frames = 30)
        {
            Assert.True(Host.Click(path), path);
            Host.Frames(frames);
        }

        internal static void Back()
        {
            Host.PressKey(KeyCode.Escape);
            Host.Frames(30);
        }

        internal static string Line(string path)
        {
            return Host.ScreenText().Split('\n').FirstOrDefault(l => l.StartsWith(path + ":") || l.Contains("/" + path + ":"));
        }

        internal static bool Shown(string path)
        {
            return Line(path) != null;
        }

        /// <summary>
        /// What the console gets while the action runs.
        /// </summary>
        internal static string Console(Action action)
        {
            TextWriter was = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(was);
            }
            return output.ToString();
        }
    }
}
