/*
 * Tests the game's services by running each scenario on a fresh device through FreshStart, several
 * against a local TimeServer bound to a free loopback port. The helpers pick that port, build its
 * address, pump frames with real sleeps until a condition holds, and seed the clock's saved values
 * before starting it. The clock cases compare a saved time with the server's, the loader case
 * fetches one reachable and one unreachable address, and the rest drive the ads demo scene, the
 * screenshot component and the ad network factory, checking logged output and shown text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Default.Utils;
using Dordevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Player;

namespace Game.Tests
{
    /// <summary>
    /// The time server, the tables' loader, the ads and the screenshot action.
    /// </summary>
    public class ServicesTests
    {
        static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port; the listener is stopped at
            // once so the number is free for a server or for a request that nothing answers.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string Address(int port)
        {
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// Runs frames, letting real time pass, until done or two seconds are over.
        /// </summary>
        static void Wait(Func<bool> done)
        {
            // Passing () => false turns this into a fixed pause of all 200 rounds, which the clock
            // tests use to give a request time to finish before checking its effect.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Host.Frame();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The clock as saved on the device, then started as the game starts it.
        /// </summary>
        static SynchronizedTime StartClock(DateTime saved)
        {
            // Init comes first so the two values written here are in place when
            // SynchronizedTime.Init starts the clock, which is then looked up as a scene object.
            SavePrefs.Init();
            SavePrefs.Set<long>("LastSynchroTime", saved.Ticks, true);
            SavePrefs.Set<long>("LastTimerTime", SynchronizedTime.GetBootTime(), true);
            SynchronizedTime.Init();
            return UnityEngine.Object.FindObjectOfType<SynchronizedTime>();
        }

        [Fact]
        public void TheClockTakesTheServersTimeOnlyWhenItIsLater()
        {
            // The same port serves two devices in turn; the third device gets no server address,
            // so its clock can only count from its saved value.
            int port = FreePort();
            using (new TimeServer(port))
            {
                FreshStart.NewDevice(Address(port));
                FreshStart.Run(ClockBehindTheServer);
                FreshStart.NewDevice(Address(port));
                FreshStart.Run(ClockAheadOfTheServer);
            }
            FreshStart.NewDevice();
            FreshStart.Run(NoServer);
        }

        static void ClockBehindTheServer()
        {
            // A saved time far before now is behind the server, so once synchronized the clock
            // should read the current UTC time within five seconds.
            SynchronizedTime clock = StartClock(new DateTime(2026, 1, 1));
            Wait(() => clock.Synchronized);
            Assert.True(clock.Synchronized);
            Assert.InRange(SynchronizedTime.Time, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow.AddSeconds(5));
        }

        static void ClockAheadOfTheServer()
        {
            DateTime ahead = DateTime.UtcNow.AddDays(1);
            SynchronizedTime clock = StartClock(ahead);
            // The wait runs its full two seconds so the server has had time to answer before
            // checking that its time was not taken.
            Wait(() => false);
            Assert.False(clock.Synchronized);
            // The clock keeps its own later time and moves forward from it, so it must lie between
            // ahead and ten seconds past it.
            Assert.InRange(SynchronizedTime.Time, ahead, ahead.AddSeconds(10));
        }

        static void NoServer()
        {
            SynchronizedTime clock = StartClock(new DateTime(2026, 1, 1));
            // Twelve seconds from Host.Seconds plus the full wait give any attempt to reach a
            // server time to end; the clock must still have run forward from its saved value.
            Host.Seconds(12);
            Wait(() => false);
            Assert.False(clock.Synchronized);
            Assert.True(SynchronizedTime.Time > new DateTime(2026, 1, 1));
        }

        [Fact]
        public void TheTablesLoaderFetchesATextAndGivesNullWithoutAServer()
        {
            int port = FreePort();
            using (new TimeServer(port))
            {
                FreshStart.NewDevice(Address(port));
                FreshStart.Run(FetchTexts);
            }
        }

        static void FetchTexts()
        {
            string fetched = "none";
            string missing = "none";
            // The first load reads its address from the setting named by
            // FreshStart.TimeServerSetting, and its text must parse as Unix seconds from the last
            // five seconds.
            GoogleDocsLoader.Load(Environment.GetEnvironmentVariable(FreshStart.TimeServerSetting), text => fetched = text);
            // A second free port has no listener, so this load must call back with null; the wait
            // watches only this callback.
            GoogleDocsLoader.Load(Address(FreePort()), text => missing = text);
            Wait(() => missing != "none");
            Assert.InRange(long.Parse(fetched), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            Assert.Null(missing);

            // A table's numbers read the same on a device whose culture writes decimals with a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The row's first cell is a label and gives no value, so three cells give two
                // floats, and both "1.5" and "2,0" must parse under the comma culture.
                Assert.Equal(new[] { 1.5f, 2f }, GoogleDocsLoader.GetFloatValuesFromRow(new[] { "speed", "1.5", "2,0" }));
            }
            finally
            {
                // Restored in finally so a failed assertion doesn't leave the comma culture in
                // place for later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheAdsDemoShowsWhatEachButtonDoesAndTheBackKeyReturns()
        {
            FreshStart.NewDevice();
            FreshStart.Run(AdsDemo);
        }

        static void AdsDemo()
        {
            Assembly.Load("Game");
            SceneManager.LoadScene("DordevelAdsTestScene");
            // Two frames let the scene's objects start before the first tap.
            Host.Frames(2);
            // Console returns what the action logs, while Line reads a named object's text in the
            // form path: "text".
            Assert.Contains("Rewarded!", Console(() => Tap("ShowAd")));
            Assert.Equal("Ads/textField: \"Rewarded!\"", Line("Ads/textField"));
            Assert.Contains("banner hidden", Console(() => Tap("ToggleBanner")));
            Assert.Equal("Ads/textField: \"Banner: False\"", Line("Ads/textField"));
            // Both taps fall inside one capture, so the message may come from either of them.
            Assert.Contains("No native :(", Console(() =>
            {
                Tap("LoadNative");
                Tap("RunNative");
            }));
            Assert.Contains("event test1, test2, test3, test4, test5", Console(() => Tap("SendEvent")));
            Assert.Equal("Ads/textField: \"Events sent\"", Line("Ads/textField"));

            Tap("LoadScene");
            Assert.Equal("DordevelAdsTestScene2", SceneManager.GetActiveScene().name);
            // Back after loading the second scene must bring the first one back as the active
            // scene.
            Back();
            Assert.Equal("DordevelAdsTestScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheScreenshotActionWritesItsFileAndShowsTheHiddenObjectsAgain()
        {
            FreshStart.NewDevice();
            FreshStart.Run(Screenshot);
        }

        static void Screenshot()
        {
            var dealer = new GameObject("Dealer").AddComponent<ScreenShotDealer>();
            var logo = new GameObject("Logo");
            dealer.OffOnScreenshot = new[] { logo };
            dealer.ScreenShotNum = 7;
            // The old file is removed first so the existence check can only pass on a new write.
            string file = Path.GetFullPath("screen_7.png");
            File.Delete(file);

            // The back click hides the listed objects at once, the file exists after one frame,
            // and the objects show again after a second frame; the checks pin this order frame by
            // frame.
            dealer.OnBackClick();
            Assert.False(logo.activeSelf);
            Host.Frame();
            Assert.True(File.Exists(file));
            Host.Frame();
            Assert.True(logo.activeSelf);
            File.Delete(file);
        }

        [Fact]
        public void EachAdNetworkHasOneAdapterAndThePublishersServesThroughThePlugin()
        {
            FreshStart.NewDevice();
            FreshStart.Run(Adapters);
        }

        static void Adapters()
        {
            NetworkSingleton admob = NetworksFactory.GetWrapperFor(AdNetwork.Admob);
            NetworkSingleton publisher = NetworksFactory.GetWrapperFor(AdNetwork.DordevelAds);
            Assert.IsType<AdmobNetwork>(admob);
            Assert.IsType<DordevelNetwork>(publisher);
            // Asking twice gives the same instance, and a network without an adapter of its own
            // maps to the shared dummy.
            Assert.Same(admob, NetworksFactory.GetWrapperFor(AdNetwork.Admob));
            Assert.Same(publisher, NetworksFactory.GetWrapperFor(AdNetwork.DordevelAds));
            Assert.Same(NetworksFactory.GetDummy(), NetworksFactory.GetWrapperFor(AdNetwork.UnityAds));

            // Each network's settings say which placements it serves: the publisher's network
            // serves native but not rewarded, and one network is off entirely.
            Assert.True(new NetworkSettings(AdNetwork.DordevelAds).IsEnabledForPlacement(AdPlacement.Native));
            Assert.False(new NetworkSettings(AdNetwork.DordevelAds).IsEnabledForPlacement(AdPlacement.Rewarded));
            Assert.True(new NetworkSettings(AdNetwork.Admob).IsEnabledForPlacement(AdPlacement.Banner));
            Assert.True(new NetworkSettings(AdNetwork.UnityAds).IsEnabledForPlacement(AdPlacement.Rewarded));
            Assert.False(new NetworkSettings(AdNetwork.Tapjoy).IsEnabled());

            // The publisher's adapter serves interstitials and native ads by logging, gives null
            // for a native ad, and hands rewarded requests to the dummy, which is never ready.
            Assert.True(publisher.GetInterstitial().IsInterstitialEnabled());
            Assert.True(publisher.GetNative().IsSupported());
            string said = Console(() =>
            {
                publisher.GetInterstitial().ShowInterstitial();
                Assert.Null(publisher.GetNative().ShowNative(null, null));
            });
            Assert.Contains("Dordevel: interstitial shown", said);
            Assert.Contains("Dordevel: no native ad", said);
            Assert.Same(NetworksFactory.GetDummy(), publisher.GetRewarded());
            Assert.False(publisher.GetRewarded().IsRewardedReady());
        }
    }
}
