/*
 * Plays the hangar in Menu_scene through the Player helpers, checking the Host's screen text line
 * by line. A label reads as path: "text", and buttons, toggles and sliders read as [button, off],
 * [on]/[off] and [slider 1.00]. Each Fact starts a new device. Facts about persistence run two
 * bodies on that device, and the first ends with Host.Quit, so the second starts with fresh
 * statics but the same prefs folder. Game state such as Money, Units, PlayerCases and
 * DailyMissions is changed directly where a battle would change it, and the screens must show the
 * result.
 */
using System;
using System.Linq;
using Data;
using Dordevel;
using Dordevel.Purchasing;
using Hangar;
using PlayerInfo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Player;

namespace Game.Tests
{
    /// <summary>
    /// The hangar as a player drives it: Menu_scene, taps, keys and typed text through the Host.
    /// </summary>
    public class HangarTests
    {
        /// <summary>
        /// Both runs share one prefs folder. FirstStart sees the state of a new player, and
        /// NextStart sees the same player after the daily missions have already been shown.
        /// </summary>
        [Fact]
        public void TheHangarShowsThePlayersTankBarsAndTheDailyMissionsOnTheFirstStartOnly()
        {
            FreshStart.NewDevice();
            FreshStart.Run(FirstStart);
            FreshStart.Run(NextStart);
        }

        static void FirstStart()
        {
            OpenHangar();
            // A new player starts with the light tank, on Arena, at level 1 with 0 experience, 20
            // coins and 10 crystals, under a generated name beginning "Player#".
            Assert.StartsWith("Tank_Light_0", HangarInfo.Unit.BodyObject.name);
            Assert.Equal("BottomBar/mapName: \"Arena\"", Line("BottomBar/mapName"));
            Assert.Equal("PlayerBar/levelText: \"1\"", Line("PlayerBar/levelText"));
            Assert.StartsWith("PlayerBar/nickname: \"Player#", Line("PlayerBar/nickname"));
            Assert.Equal("PlayerBar/experienceText: \"0\"", Line("PlayerBar/experienceText"));
            Assert.Equal("MoneyBar/Money/count: \"20\"", Line("MoneyBar/Money/count"));
            Assert.Equal("MoneyBar/PremiumMoney/count: \"10\"", Line("MoneyBar/PremiumMoney/count"));
            Assert.True(Shown("CasePanel/CaseSlot1/Empty") && Shown("RightBar/Heroes"));
            Assert.Equal("DailyMissionsScreen/Missions/Mission/title: \"Finish 1 matches\"", Line("DailyMissionsScreen/Missions/Mission/title"));
            // Quit closes this start, as a player closing the game would, before the second Run
            // begins.
            Host.Quit();
        }

        static void NextStart()
        {
            OpenHangar();
            Assert.True(Shown("BottomBar/Fight"));
            // On a later start the hangar opens straight to the Fight button, without the missions
            // screen.
            Assert.False(Shown("DailyMissionsScreen/Missions/Mission/title"));
        }

        [Fact]
        public void AChosenMapShowsOnTheMainBarAndALockedOneSaysWhatItNeeds()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ChooseMap);
        }

        static void ChooseMap()
        {
            OpenHangar();
            // On a first start the daily missions screen opens over the hangar, and Back closes
            // it. Second-run bodies such as ReadSettings skip this step.
            Back();
            Tap("BottomBar/Maps");
            // The fourth map field is locked and shows 250 as what it needs. Selecting it leaves
            // the maps screen open, so Fight stays hidden.
            Assert.Equal("MapsScreen/MapField[3]/Locked/Value: \"250\"", Line("MapsScreen/MapField[3]/Locked/Value"));
            Tap("MapField[3]/Select");
            Assert.False(Shown("BottomBar/Fight"));

            Tap("MapField[2]/ShowInfo");
            Assert.Equal("MapInfo/description: \"Collect more crystals than the other team.\"", Line("MapInfo/description"));
            Back();
            Tap("MapField[2]/Select");
            // The third map, Crystal Mine, has an info page. Selecting it closes the maps screen
            // and puts its name on the bottom bar.
            Assert.Equal("BottomBar/mapName: \"Crystal Mine\"", Line("BottomBar/mapName"));
            Assert.False(Shown("MapsScreen/MapField/Select"));
        }

        [Fact]
        public void AUnitIsUpgradedSelectedAndItsSkinsBrowsed()
        {
            FreshStart.NewDevice();
            FreshStart.Run(UpgradeAndSelect);
        }

        static void UpgradeAndSelect()
        {
            OpenHangar();
            Back();
            Tap("RightBar/Heroes");
            // The third unit cell is locked.
            Assert.True(Shown("UnitsSelectorCell[2]/Locked"));
            Tap("UnitsSelectorCell/Select");
            // At level 1 the health line reads 100 going to 110, the upgrade costs 100 coins, and
            // the button is off while the tank has no spare experience.
            Assert.Equal("UnitUpgradeScreen/Info/Health/value: \"100<color=#FF210D> > 110</color>\"", Line("UnitUpgradeScreen/Info/Health/value"));
            Assert.Equal("UnitUpgradeScreen/Info/upgradePrice/count: \"100\"", Line("UnitUpgradeScreen/Info/upgradePrice/count"));
            Assert.Equal("UnitUpgradeScreen/Info/Upgrade: [button, off]", Line("UnitUpgradeScreen/Info/Upgrade"));

            // Experience as a battle brings it; 20 coins are short of the price.
            Units.Get("Tank_Light").VacantExperience += 100;
            // Going back and reopening the cell makes the screen show the added experience.
            Back();
            Tap("UnitsSelectorCell/Select");
            Tap("Info/Upgrade");
            Assert.Equal("NotePopup/Field/Message: \"not enough coins\"", Line("NotePopup/Field/Message"));
            // The player now has 20 + 100 = 120 coins. The upgrade costs 100, which leaves the 20
            // checked below and brings the tank to level 2.
            Money.Add(Money.Param.Money, 100);
            Tap("Info/Upgrade");
            Assert.Equal("UnitUpgradeScreen/Info/level/textField: \"2\"", Line("UnitUpgradeScreen/Info/level/textField"));
            Assert.Equal(20, Money.Get(Money.Param.Money));

            // The second skin comes from a case, and the third is marked as coming soon.
            Tap("Portrait/NextSkin");
            Assert.True(Shown("Portrait/SkinFromCase/Text"));
            Tap("Portrait/NextSkin");
            Assert.True(Shown("Portrait/SkinComingSoon"));

            // A level reward unlocks the heavy tank; selecting it goes back to the hangar with it.
            Units.Get("Tank_Heavy").Level = 1;
            // Reopening the unit list shows the heavy tank unlocked.
            Back();
            Tap("UnitsSelectorCell[2]/Select");
            Tap("Portrait/Select");
            Assert.True(Shown("BottomBar/Fight"));
            Assert.StartsWith("Tank_Heavy_0", HangarInfo.Unit.BodyObject.name);

            // Back from a battle the hangar loads again: a selection spawns one unit, beside the
            // one it replaces until the frame ends.
            Default.LoadLevel.Show("Menu_scene", false);
            // Sixty frames let the reloaded menu scene come up.
            Host.Frames(60);
            Tap("RightBar/Heroes");
            Tap("UnitsSelectorCell/Select");
            Assert.True(Host.Click("Portrait/Select"));
            // Within the frame of the click, the old hangar unit and the new one both exist.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<UnitHangar>().Length);
        }

        [Fact]
        public void ACaseIsSpedUpWithCrystalsOrAnAdOpenedAndItsRewardsCredited()
        {
            FreshStart.NewDevice();
            FreshStart.Run(OpenCases);
        }

        static void Reveal()
        {
            // Reveal taps NextStep at most ten times, stopping once Get shows, and then taps Get
            // to take the rewards.
            for (int i = 0; i < 10 && !Shown("CaseOpen/Get"); i++)
            {
                Tap("CaseOpen/NextStep", 5);
            }
            Tap("CaseOpen/Get");
        }

        static void OpenCases()
        {
            OpenHangar();
            Back();
            PlayerCases.AddCase(0);
            PlayerCases.AddCase(0);
            // Two common cases are added. The second slot shows its open icon.
            Assert.True(Shown("CasePanel/CaseSlot2/icon/Open"));

            // Crystals go from 10 to 4, below the boost price of 5, so the boost only raises the
            // note and leaves the count at 4.
            Money.Add(Money.Param.PremiumMoney, -6);
            Tap("CasePanel/CaseSlot1");
            Assert.Equal("CaseBoost/title: \"COMMON CASE\"", Line("CaseBoost/title"));
            Assert.Equal("CaseBoost/MoneyBoost/Price/count: \"5\"", Line("CaseBoost/MoneyBoost/Price/count"));
            Tap("CaseBoost/MoneyBoost");
            Assert.Equal("NotePopup/Field/Message: \"NOT ENOUGH CRYSTALS\"", Line("NotePopup/Field/Message"));
            Assert.Equal(4, Money.Get(Money.Param.PremiumMoney));

            // The ad boost opens the case at once. Afterwards one case is left, and coins rise
            // from 20 into the range 40 to 70, which the money bar must match.
            Tap("CaseBoost/AdBoost");
            Assert.True(Shown("CaseOpen/NextStep"));
            Reveal();
            Assert.Equal(1, PlayerCases.CaseCount);
            Assert.InRange(Money.Get(Money.Param.Money), 40, 70);
            Assert.Equal("MoneyBar/Money/count: \"" + Money.Get(Money.Param.Money) + "\"", Line("MoneyBar/Money/count"));

            // Crystals go from 4 to 10. The boost takes 5, and 5 are left after the second case
            // opens.
            Money.Add(Money.Param.PremiumMoney, 6);
            Tap("CasePanel/CaseSlot1");
            Tap("CaseBoost/MoneyBoost");
            Reveal();
            Assert.Equal(0, PlayerCases.CaseCount);
            Assert.Equal(5, Money.Get(Money.Param.PremiumMoney));
            Assert.True(Shown("CasePanel/CaseSlot1/Empty") && Shown("BottomBar/Fight"));
            // Only one line on screen belongs to the first slot, its Empty marker.
            Assert.Single(Host.ScreenText().Split('\n'), line => line.Contains("CasePanel/CaseSlot1/"));
        }

        [Fact]
        public void ALevelUpShowsItsWindowTheRewardAndAnInstantCaseBackFromABattle()
        {
            FreshStart.NewDevice();
            FreshStart.Run(LevelUpAfterABattle);
        }

        static void LevelUpAfterABattle()
        {
            OpenHangar();
            Back();
            Tap("PlayerBar/ShowRewards");
            // The rewards list shows a value of 100 and the map The Hill.
            Assert.Equal("LevelRewards/Container/Point/value: \"100\"", Line("LevelRewards/Container/Point/value"));
            Assert.Equal("LevelRewards/Container/Map/mapName: \"The Hill\"", Line("LevelRewards/Container/Map/mapName"));
            Back();

            // The experience a battle brings, then its game over window's way back to the hangar.
            Money.Add(Money.Param.Experience, 100);
            // One hundred experience takes the player from level 1 to 2. After the reload exactly
            // one ScreenController exists, and the LevelUp window shows level 2 over the hangar.
            Default.LoadLevel.Show("Menu_scene", false);
            Host.Frames(60);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Dordevel.UI.ScreenController>());
            Assert.True(Shown("BottomBar/Fight"));
            Assert.Equal("LevelUp/levelText: \"2\"", Line("LevelUp/levelText"));
            Assert.True(Shown("CasePanel/CaseSlot1/Empty"));

            // Closing the level up window offers a bonus case. Claiming it opens the case at once,
            // so the instant case count is already 0 while the case is open.
            Tap("LevelUp/Close", 60);
            Assert.Equal("GainRewardPopup/Case/name: \"bonus\\ncase!\"", Line("GainRewardPopup/Case/name"));
            Tap("GainRewardPopup/Click");
            Assert.True(Shown("CaseOpen/NextStep"));
            Assert.Equal(0, PlayerCases.InstantCaseCount);
            Reveal();
            Assert.False(Shown("CaseOpen/NextStep"));
        }

        [Fact]
        public void DailyMissionsProgressAndEachRewardTypeIsClaimed()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ClaimMissions);
        }

        static void ClaimMissions()
        {
            OpenHangar();
            // The second mission needs 100 and starts at 0/100, with no Claim button yet. A
            // finished match and 100 experience complete the first mission and fill the second
            // one's slider.
            Assert.Equal("DailyMissionsScreen/Missions/Mission[2]/progressText: \"0/100\"", Line("DailyMissionsScreen/Missions/Mission[2]/progressText"));
            Assert.False(Shown("Mission/Claim"));
            Game.UI.ScoreCounter.OnGameFinish.Invoke(false);
            Money.Add(Money.Param.Experience, 100);
            Assert.Equal("DailyMissionsScreen/Missions/Mission[2]/progress: [slider 1.00]", Line("DailyMissionsScreen/Missions/Mission[2]/progress"));

            Tap("Missions/Mission/Claim", 60);
            // Claiming the first mission adds 50 coins, taking them from 20 to 70.
            Assert.Equal(70, Money.Get(Money.Param.Money));
            Assert.True(Shown("GainRewardPopup/Money/value"));
            Tap("GainRewardPopup/Click");
            Assert.True(Host.Click("Missions/Mission[2]/Claim"));

            // The day turns while the list is open: the tracker's next check brings the next
            // missions, the second a unit's experience.
            DailyMissions.TimeOfRefresh = DateTime.Today.AddDays(-2);
            Host.Frames(30);
            Assert.True(Shown("CaseOpen/NextStep"));
            Reveal();
            Assert.Equal("DailyMissionsScreen/Missions/Mission[2]/progressText: \"0/3\"", Line("DailyMissionsScreen/Missions/Mission[2]/progressText"));
            // The new second mission needs 3 wins, and three won matches fill it. Its claim gives
            // 50 experience to the selected light tank.
            for (int i = 0; i < 3; i++)
            {
                Game.UI.ScoreCounter.OnGameFinish.Invoke(true);
            }
            Tap("Missions/Mission[2]/Claim", 60);
            Assert.Equal("GainRewardPopup/UnitExperience/experienceCount: \"50\"", Line("GainRewardPopup/UnitExperience/experienceCount"));
            Assert.Equal(50, Units.Get("Tank_Light").VacantExperience);
            Tap("GainRewardPopup/Click");
            int crystals = Money.Get(Money.Param.PremiumMoney);
            Tap("Missions/Mission/Claim");
            // The first mission of the new list pays 5 crystals.
            Assert.Equal(crystals + 5, Money.Get(Money.Param.PremiumMoney));
        }

        [Fact]
        public void TheSettingsTogglesAreKeptAcrossARestart()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ToggleSettings);
            FreshStart.Run(ReadSettings);
        }

        static void ToggleSettings()
        {
            OpenHangar();
            Back();
            Tap("RightBar/Settings");
            // Sound and Music are switched off and the joystick lock on. The sound label reads OFF
            // and the sound level is 0.
            Tap("SettingsWindow/Sound");
            Tap("SettingsWindow/Music");
            Tap("SettingsWindow/LockJoystick");
            Assert.Equal("SettingsWindow/Sound/Text: \"OFF\"", Line("SettingsWindow/Sound/Text"));
            Assert.Equal(0f, SoundManager.GetSoundLevel());
            Host.Quit();
        }

        static void ReadSettings()
        {
            OpenHangar();
            Tap("RightBar/Settings");
            // On the next start the window and InputJoystick.LockCenter show the stored toggles.
            Assert.Equal("SettingsWindow/Sound: [off]", Line("SettingsWindow/Sound"));
            Assert.Equal("SettingsWindow/Music: [off]", Line("SettingsWindow/Music"));
            Assert.Equal("SettingsWindow/LockJoystick: [on]", Line("SettingsWindow/LockJoystick"));
            Assert.True(Game.UI.InputJoystick.LockCenter);
        }

        [Fact]
        public void AShortNameWarnsAndAGoodOneIsKeptAcrossARestart()
        {
            FreshStart.NewDevice();
            FreshStart.Run(EditName);
            FreshStart.Run(ReadName);
        }

        static void EditName()
        {
            OpenHangar();
            Back();
            Tap("RightBar/Settings");
            // Type returns true when it finds the input. The two-letter name raises the warning
            // and leaves the generated name in place.
            Assert.True(Host.Type("Name/Input", "ab"));
            Host.Frames(5);
            Assert.Equal("SettingsWindow/Name/Warning: \"The name is too short\"", Line("SettingsWindow/Name/Warning"));
            Assert.StartsWith("Player#", PlayerStatistics.Name);
            // Two names are typed in a row. ReadName expects "Commander12" on the next start.
            Host.Type("Name/Input", "Commander12");
            Host.Type("Name/Input", "Commander123");
            Host.Frames(5);
            Assert.False(Shown("SettingsWindow/Name/Warning"));
            Host.Quit();
        }

        static void ReadName()
        {
            OpenHangar();
            Assert.Equal("PlayerBar/nickname: \"Commander12\"", Line("PlayerBar/nickname"));
        }

        [Fact]
        public void TheStoreAnswersUnpaidAndOnlyAReportedPurchaseRemovesAds()
        {
            FreshStart.NewDevice();
            FreshStart.Run(BuyNoAds);
        }

        static void BuyNoAds()
        {
            OpenHangar();
            Back();
            Tap("RightBar/Settings");
            // Console gathers what the game logs during the tap. The store reports no_ads as
            // unpaid, so the pref stays 0 and no popup shows.
            string said = Console(() => Tap("SettingsWindow/NoAds"));
            Assert.Contains("no_ads was not paid", said);
            Assert.Equal(0, SavePrefs.GetInt("no_ads"));
            Assert.False(Shown("PurchasePopup/Title"));

            // Only a purchase the store reports as complete sets the no_ads pref to 1 and shows
            // the purchase popup.
            Purchaser.Instance.CompletePurchase("no_ads");
            Host.Frames(30);
            Assert.Equal(1, SavePrefs.GetInt("no_ads"));
            Assert.True(Shown("PurchasePopup/Title"));
        }

        [Fact]
        public void ShopButtonsLogTheirEventsAndTheBackKeyClosesPopupsAndScreens()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ShopAndBack);
        }

        static void ShopAndBack()
        {
            OpenHangar();
            Back();
            // After Back the missions timer is no longer on screen.
            Assert.False(Shown("DailyMissionsScreen/Timer/Text"));
            string said = Console(() =>
            {
                Tap("BottomBar/Shop");
                Tap("MoneyBar/BuyMoney");
                Tap("MoneyBar/BuyPremiumMoney");
            });
            // Each shop button logs its own event name.
            Assert.Contains("shop_click", said);
            Assert.Contains("money_shop_click", said);
            Assert.Contains("crystal_shop_click", said);

            // A tap in the middle of the hangar opens the units, a drag does not.
            Assert.True(Host.Drag("UnitRotation", 200, 0));
            Host.Frames(30);
            Assert.True(Shown("BottomBar/Fight"));
            Tap("UnitRotation");
            Tap("UnitsSelectorCell/Select");
            Tap("Attack/ShowInfo");
            // Each Back closes one layer: first the info popup, then the upgrade screen back to
            // the list, and then the list back to the hangar.
            Back();
            Assert.True(Shown("UnitsSelectorScreen/Cells/UnitsSelectorCell/Select"));
            Back();
            Assert.True(Shown("BottomBar/Fight"));
            Assert.False(Shown("UnitsSelectorScreen/Cells/UnitsSelectorCell/Select"));
        }
    }
}
