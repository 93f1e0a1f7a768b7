/*
 * Plays the tutorial as a new player, then starts the game again on the same device. The first run
 * goes from the menu scene straight to the tutorial, follows each hint by dragging the move stick
 * and tapping weapon buttons, and returns to the menu once the tutorial is complete; the second
 * run must stay on the menu with the fight button shown.
 */
using System.Linq;
using System.Reflection;
using Game.Unit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Player;

namespace Game.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void ANewPlayerGoesThroughTheTutorialOnceAndThenStraightToTheHangar()
        {
            FreshStart.NewDevice();
            FreshStart.Run(FirstStart);
            FreshStart.Run(NextStart);
        }

        /// <summary>
        /// Shared start: load the menu scene and run one frame, after which the game may already
        /// have switched to the tutorial.
        /// </summary>
        static void Start()
        {
            Assembly.Load("Game");
            SceneManager.LoadScene("Menu_scene");
            Host.Frame();
        }

        static void FirstStart()
        {
            Start();
            Assert.Equal("Tutorial_scene", SceneManager.GetActiveScene().name);
            Assert.False(Shown("Tutorial/Complete"));
            // Nine frames bring up the first hint, while the basic weapon's fill isn't shown yet.
            Host.Frames(9);
            Assert.Equal("Tutorial/Hint: \"Drive into the marked area with the stick on the left\"", Line("Tutorial/Hint"));
            Assert.False(Shown("InputWeapon/Basic/Fill"));

            Assert.True(Host.Drag("InputMove", 0, 200));
            Host.Frames(5);
            Assert.Equal("Tutorial/Hint: \"Tap the fire button to shoot the target\"", Line("Tutorial/Hint"));
            Assert.False(Shown("InputWeapon/Ultimate/Fill"));
            // The last unit in the list is the target; one basic shot leaves it at half health and
            // a second destroys it, which brings the next hint.
            UnitObject dummy = GameInfo.Units.Last();
            Tap("InputWeapon/Basic");
            Assert.Equal(0.5f, dummy.UnitController.HealthAmount);
            Tap("InputWeapon/Basic");
            Assert.False(dummy.UnitController.IsAlive);

            Assert.Equal("Tutorial/Hint: \"Your super weapon is charged: fire it\"", Line("Tutorial/Hint"));
            Tap("InputWeapon/Ultimate", 100);
            Assert.Equal("Tutorial/Hint: \"Raise your shield with the ability button\"", Line("Tutorial/Hint"));
            Tap("InputWeapon/Ability", 75);
            Assert.Equal("Tutorial/Hint: \"Well done! The battle is yours\"", Line("Tutorial/Hint"));

            // Completing sets the flag that sends NextStart straight to the menu instead of the
            // tutorial.
            Tap("Tutorial/Complete");
            Assert.True(TutorialIntroController.IsComplete);
            Assert.Equal("Menu_scene", SceneManager.GetActiveScene().name);
            Assert.True(Shown("BottomBar/Fight"));
            Host.Quit();
        }

        static void NextStart()
        {
            Start();
            Assert.Equal("Menu_scene", SceneManager.GetActiveScene().name);
            Assert.True(Shown("BottomBar/Fight"));
        }
    }
}
