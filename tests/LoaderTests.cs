/*
 * Checks the start-up scene and the managers it leaves running: the splash, the move to Menu, save
 * conversion, ads and rewarded-ads config, permissions, billing, leaderboards, push-token posting
 * and encrypted prefs. Game.Start(false) gives a new folder without booting, so a test can write
 * prefs or config files first; Boot then clears the static adsDisabled flag, boots and runs 2 s.
 * Relaunch resets the host onto the same folder, so saved prefs and files carry over as in a
 * second launch of the app. Several checks depend on that: a config read at one launch takes
 * effect on the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using SecurePrefs = PlayerPrefsWrapper.SecurePrefs;

// Boot and the managers that live on (J1-J8): scene 0 "Loader" and the classes as the program joins them.
public class LoaderTests
{
    /// <summary>
    /// The billing product id that J5 prices and grants.
    /// </summary>
    const string Sku = "pl.lorlarix.canknockdownfull";

    // A process that starts the game: static state a real launch starts with.
    static void Boot() { IDAdsManager.adsDisabled = false; Host.Boot(); Host.Run(2f); }
    /// <summary>
    /// Resetting onto the same dir keeps earlier prefs and files; the scenes are registered again,
    /// as Game.Start does after its reset.
    /// </summary>
    static void Relaunch(string dir) { Host.Reset(dir); Scenes.RegisterAll(); Boot(); }
    /// <summary>
    /// persistentDataPath is the test's folder after Game.Start, which is why J2 can delete the
    /// file through Path.Combine(dir, ...).
    /// </summary>
    static void Config(string file, string json) { File.WriteAllText(Path.Combine(Application.persistentDataPath, file), json); }

    [Fact]
    public void J1_BootDoesItsStepsFadesTheSplashAndOpensTheMenu()
    {
        string dir = Game.Start(false);
        // Each high score is stored twice with different values; after boot the plain prefs hold
        // the larger of each pair, 50 and 30, and ConvertSave is 1.
        SecurePrefs.SetInt("HighScore1", 50); PlayerPrefs.SetInt("HighScore1", 20);
        SecurePrefs.SetInt("HighScore2", 5); PlayerPrefs.SetInt("HighScore2", 30);
        var steps = new List<string>();
        // Banners reads 0 when the event fires, so the event is raised before the Loader writes
        // its 1; exactly one event is recorded.
        Action launched = () => steps.Add("launched, Banners=" + PlayerPrefs.GetInt("Banners"));
        Loader.EventGameLaunched += launched;
        Host.Boot();
        var splash = GameObject.Find("Splash Image").GetComponent<GUITexture>();
        Host.Run(0.5f);
        float shown = splash.color.a;
        Host.Run(0.4f);
        Assert.Equal("Loader", Host.LoadedScene);
        // Within 0.4 s, still in the Loader scene, the splash alpha must drop by more than 0.3.
        Assert.True(splash.color.a < shown - 0.3f);
        Host.Run(1f);
        Loader.EventGameLaunched -= launched;
        Assert.Equal(new[] { "launched, Banners=0" }, steps);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Null(GameObject.Find("Loader"));
        Assert.Null(GameObject.Find("Splash"));
        Assert.Equal(0, PlayerPrefs.GetInt("Banners")); // 1 from the Loader, taken by the Menu's banner to skip its first showing
        // SelectedBoard is cleared to an empty string; the null default makes a missing key fail
        // this check.
        Assert.Equal("", PlayerPrefs.GetString("SelectedBoard", null));
        Assert.Contains("Game started", FlurryWrapper.events);
        Assert.True(Advertisement.isInitialized);
        Assert.True(TGameCenterWrapper.IsGameCenterReady());
        Assert.NotNull(IDAdsManager.singleton); Assert.NotNull(IDRewardedAdsManager.singleton); Assert.NotNull(TGameCenterWrapper.singleton);
        Assert.Equal(new[] { 50, 30, 1 }, new[] { PlayerPrefs.GetInt("HighScore1"), PlayerPrefs.GetInt("HighScore2"), PlayerPrefs.GetInt("ConvertSave") });
        Assert.Empty(Host.Errors);

        int launch = PlayerPrefs.GetInt("LaunchNum");
        // After the relaunch the plain score stays 50 even though the encrypted one is now 900, so
        // the conversion does not run again once ConvertSave is set.
        SecurePrefs.SetInt("HighScore1", 900);
        Relaunch(dir);
        Assert.Equal(launch + 1, PlayerPrefs.GetInt("LaunchNum"));
        Assert.Equal(50, PlayerPrefs.GetInt("HighScore1"));
    }

    [Fact]
    public void J2_InterstitialFollowsTheKeptConfigAndRaisesItsDismissEvent()
    {
        string dir = Game.Start(false);
        Config("ads_ck_android.json", "{\"loadingAds\":\"Chartboost\",\"levelsAds\":\"Chartboost\",\"levelsAdsRefreshTime\":2}");
        Boot();
        // The provider named in the file is kept as an encrypted int.
        Assert.Equal((int)IDAdsManager.AdsProvider.Chartboost, PlayerPrefsWrapper.GetIntSecure("levelsAds"));
        // On this launch interstitials are refused and none reaches either provider; the relaunch
        // below sets LaunchNo to 9 first, after which the Levels ad shows.
        Assert.False(IDAdsManager.singleton.IsInterstitialAllowed());
        Assert.False(IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Levels));
        Host.Frames(3);
        Assert.Equal(0, AdMobAndroid.interstitialsShown + ChartboostAndroid.interstitialsShown);

        Config("ads_ck_android.json", "{\"loadingAds\":\"AdMob\",\"levelsAds\":\"AdMob\",\"levelsAdsRefreshTime\":2}");
        PlayerPrefsWrapper.SetIntSecure("LaunchNo", 9);
        Relaunch(dir);
        // The refresh time comes from the file, 2 s.
        Assert.Equal(2f, IDAdsManager.singleton.levelsAdsRefreshTime);
        Assert.False(IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Loading));
        IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Levels);
        // The Levels ad goes through Chartboost, the provider kept from the first launch, though
        // the file now names AdMob; after the next relaunch, with the file deleted, AdMob is used.
        Assert.Equal(new[] { 0, 1 }, new[] { AdMobAndroid.interstitialsShown, ChartboostAndroid.interstitialsShown });

        File.Delete(Path.Combine(dir, "ads_ck_android.json"));
        Relaunch(dir);
        int dismissed = 0;
        Action onDismiss = () => dismissed++;
        IDAdsManager.EventInterstitialDismissingScreen += onDismiss;
        // A show returns true, and the dismissal raises the event within three frames.
        Assert.True(IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Levels));
        Host.Frames(3);
        Assert.Equal(1, dismissed);
        // A second show right away is refused; after 2.5 s, longer than the 2 s refresh time, it
        // is allowed again.
        Assert.False(IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Levels));
        Host.Run(2.5f);
        Assert.True(IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Levels));
        Host.Frames(3);
        IDAdsManager.EventInterstitialDismissingScreen -= onDismiss;
        Assert.Equal(2, AdMobAndroid.interstitialsShown);
        Assert.Equal(2, dismissed);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(ShowResult.Finished, "finished -1")]
    [InlineData(ShowResult.Skipped, "skipped")]
    [InlineData(ShowResult.Failed, "failed")]
    public void J3_RewardedAdReachesUnityAdsAndRaisesHowItEnded(ShowResult result, string expected)
    {
        Game.Start();
        var seen = new List<string>();
        // A finished ad reports -1 to its handler; Skipped and Failed raise their own events with
        // no argument.
        Action<int> fin = r => seen.Add("finished " + r); Action skip = () => seen.Add("skipped"), fail = () => seen.Add("failed");
        IDRewardedAdsManager.EventRewardedAdDidFinish += fin; IDRewardedAdsManager.EventRewardedAdDidSkipped += skip; IDRewardedAdsManager.EventRewardedAdDidFailed += fail;
        Advertisement.hostResult = result;
        Assert.True(IDRewardedAdsManager.IsAdvertAvailable("RewardedAd"));
        IDRewardedAdsManager.ShowAd("RewardedAd");
        Host.Frames(2);
        IDRewardedAdsManager.EventRewardedAdDidFinish -= fin; IDRewardedAdsManager.EventRewardedAdDidSkipped -= skip; IDRewardedAdsManager.EventRewardedAdDidFailed -= fail;
        // With no rewarded-ads file, the ad goes to the "rewardedVideo" placement.
        Assert.Equal("rewardedVideo", Advertisement.lastPlacement);
        Assert.Equal(new[] { expected }, seen);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J3_AdapterChoiceFollowsTheKeptLocationsAndOfflineNothingShows()
    {
        string dir = Game.Start(false);
        // The first location lists four adapters and is kept with three, without the one named
        // "Nope"; the second location draws at random by Prio.
        Config("rewarded_ads_android.json", "{\"Locations\":[{\"Name\":\"RewardedAd\",\"RandomAdapter\":false,\"Adapters\":[" +
            "{\"Name\":\"UnityAds\",\"Id\":\"low\",\"Prio\":0.2},{\"Name\":\"Vungle\",\"Id\":\"none\",\"Prio\":1},{\"Name\":\"UnityAds\",\"Id\":\"high\",\"Prio\":0.9},{\"Name\":\"Nope\",\"Id\":\"x\",\"Prio\":1}]}," +
            "{\"Name\":\"Random\",\"RandomAdapter\":true,\"Adapters\":[{\"Name\":\"UnityAds\",\"Id\":\"never\",\"Prio\":0},{\"Name\":\"UnityAds\",\"Id\":\"always\",\"Prio\":1}]}]}");
        Boot();
        Assert.Equal(2, PlayerPrefsWrapper.GetIntSecure("RewardedAdsLocations"));
        Assert.Equal(3, PlayerPrefsWrapper.GetIntSecure("RewAdsLoc0_AdaptersNum"));

        // The kept locations are used only after a relaunch.
        Relaunch(dir);
        IDRewardedAdsManager.ShowAd("RewardedAd");
        Host.Frames(2);
        // With no random draw, the UnityAds entry with the higher Prio, 0.9, is used over the 0.2
        // one; the Vungle entry is not used.
        Assert.Equal("high", Advertisement.lastPlacement);
        IDRewardedAdsManager.ShowAd("Random");
        Host.Frames(2);
        // Here the draw lands on the Prio 1 entry, not the Prio 0 one.
        Assert.Equal("always", Advertisement.lastPlacement);

        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(IDRewardedAdsManager.IsAdvertAvailable("RewardedAd"));
        IDRewardedAdsManager.ShowAd("RewardedAd");
        Host.Frames(2);
        // Offline the ad is reported unavailable and not shown, so adsShown stays at the two from
        // above.
        Assert.Equal(2, Advertisement.adsShown);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J4_PermissionRequestRationaleAndSettingsAlerts()
    {
        string dir = Game.Start(false);
        Host.Boot();
        const string perm = IDPermissionsManager.PERM_GET_ACCOUNTS;
        var seen = new List<bool>();
        Action<string, bool> changed = (p, g) => { if (p == perm) seen.Add(g); };
        IDPermissionsManager.EventPermissionChanged += changed;
        try
        {
            Assert.False(IDPermissionsManager.CheckSelfPermission(perm));
            // The first request shows no alert and reports a denial.
            IDPermissionsManager.RequestPermission(perm, "Accounts", "Accounts are needed.");
            Host.Frames(2);
            Assert.Equal(new[] { false }, seen);
            Assert.Empty(EtceteraAndroid.openAlerts);

            // The second request shows a rationale alert with OK and Cancel and stores the
            // permission in PermissionsWarned; Cancel reports another denial.
            IDPermissionsManager.RequestPermission(perm, "Accounts", "Accounts are needed.");
            var alert = EtceteraAndroid.openAlerts.Single();
            Assert.Equal(new[] { "OK", "Cancel" }, alert.Buttons);
            Assert.Contains(perm, PlayerPrefs.GetString("PermissionsWarned"));
            EtceteraAndroid.pressAlertButton("Cancel");
            Assert.Equal(new[] { false, false }, seen);

            // A third request answered with OK, with permissions granted, reports true; the scene
            // is still Loader because no time was run after the boot.
            IDPermissionsManager.RequestPermission(perm, "Accounts", "Accounts are needed.");
            EtceteraAndroid.grantPermissions = true;
            EtceteraAndroid.pressAlertButton("OK");
            Host.Frames(2);
            Assert.Equal(new[] { false, false, true }, seen);
            Assert.True(IDPermissionsManager.CheckSelfPermission(perm));
            Assert.Equal("Loader", Host.LoadedScene);

            // On a new launch the warned list persists, so a request shows the settings message
            // instead, and OK only reports a denial.
            Host.Reset(dir); Scenes.RegisterAll(); Host.Boot();
            IDPermissionsManager.RequestPermission(perm, "Accounts", "Accounts are needed.");
            alert = EtceteraAndroid.openAlerts.Single();
            Assert.Equal("Accounts are needed.\nYou can allow it in the system settings.", alert.Message);
            EtceteraAndroid.pressAlertButton("OK");
            Assert.Equal(new[] { false, false, true, false }, seen);

            // The user allows it in the system settings, then revokes it: each resume checks again.
            AbstractManager.initialize(typeof(IDPermissionsManager)); // its static constructor made it at the first launch only
            // Each resume checks the permission again and reports the change, first granted and
            // then revoked, which adds true and false to the events.
            Host.Pause(true);
            EtceteraAndroid.setPermissionInSettings(perm, true);
            Host.Pause(false);
            Assert.True(IDPermissionsManager.CheckSelfPermission(perm));
            Host.Pause(true);
            EtceteraAndroid.setPermissionInSettings(perm, false);
            Host.Pause(false);
            Assert.Equal(new[] { false, false, true, false, true, false }, seen);
            // While revoked, a request still shows the settings message.
            IDPermissionsManager.RequestPermission(perm, "Accounts", "Accounts are needed.");
            Assert.EndsWith("system settings.", EtceteraAndroid.openAlerts.Single().Message);
            Assert.Empty(Host.Errors);
        }
        finally { IDPermissionsManager.EventPermissionChanged -= changed; }
    }

    [Fact]
    public void J5_BillingAnswersUnpaidAndOnlyAnOwnedItemTurnsAdsOff()
    {
        string dir = Game.Start(false);
        int prices = 0;
        Action priced = () => prices++;
        // The price event is raised once during boot, giving "0.99 USD" for the product.
        IDGoogleIABEventListener.EventIAPPriceReceived += priced;
        Boot();
        IDGoogleIABEventListener.EventIAPPriceReceived -= priced;
        Assert.Equal(1, prices);
        Assert.Equal("0.99 USD", IDGoogleIABEventListener.GetPrice(Sku));
        // Unpaid, the flag stays 0 and both interstitial and rewarded ads stay on.
        Assert.Equal(0, PlayerPrefs.GetInt("IAP_ANDROID"));
        Assert.False(IDAdsManager.adsDisabled);
        Assert.True(IDRewardedAdsManager.AdsEnabled);

        Host.Reset(dir); Scenes.RegisterAll();
        // The purchase is granted before boot, so the boot sets IAP_ANDROID, ReloadLevel and the
        // encrypted NoAds, and turns both kinds of ads off.
        GoogleIAB.grantPurchaseForTest(Sku);
        Boot();
        Assert.Equal(new[] { 1, 1, 1 }, new[] { PlayerPrefs.GetInt("IAP_ANDROID"), PlayerPrefs.GetInt("ReloadLevel"), PlayerPrefsWrapper.GetIntSecure("NoAds") });
        Assert.True(IDAdsManager.adsDisabled);
        Assert.False(IDRewardedAdsManager.AdsEnabled);
        Assert.False(IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Levels));

        Relaunch(dir);
        // IAP_ANDROID does not carry over: the relaunch without the granted item reads 0.
        Assert.Equal(0, PlayerPrefs.GetInt("IAP_ANDROID"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J6_ScoresAchievementsAndFriendToBeatOverPlayGames()
    {
        string dir = Game.Start(false);
        Application.internetReachability = NetworkReachability.NotReachable;
        Boot();
        var gc = TGameCenterWrapper.singleton;
        Assert.False(TGameCenterWrapper.IsGameCenterReady());
        // Offline, nothing is posted to the leaderboard; the pause stores the score as one cached
        // entry.
        gc.ReportScore(200, "barlocation");
        Host.Frames(2);
        Assert.Empty(PlayGameServices.leaderboardScores);
        Host.Pause(true);
        Assert.Equal(1, PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard"));

        // On the online relaunch the cached 200 is posted under the player's id.
        Relaunch(dir);
        Assert.True(TGameCenterWrapper.IsGameCenterReady());
        gc = TGameCenterWrapper.singleton;
        gc.ShowLeaderboard();
        Host.Frames(2);
        Assert.Equal("leaderboards", PlayGameServices.lastShown);
        var bar = PlayGameServices.leaderboardScores["YOUR_LEADERBOARD_ID_BARLOCATION"];
        Assert.Equal(200, bar["G:1000000001"]);

        // An achievement at 40 percent stays locked; one awarded with no percentage is unlocked.
        gc.AwardAchievement("M06", 40f);
        gc.AwardAchievement("E01");
        gc.ShowAchievements();
        Host.Frames(2);
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_E01" }, PlayGameServices.unlockedAchievements);
        Assert.Equal("achievements", PlayGameServices.lastShown);

        // Only ids in otherPlayers count as friends, so G:9 is left out; the list is sorted by
        // score, high to low, with the player's own entry in it.
        PlayGameServices.otherPlayers.Add(new GPGPlayerInfo { playerId = "G:2", name = "Ann", avatarUrl = "" });
        PlayGameServices.otherPlayers.Add(new GPGPlayerInfo { playerId = "G:3", name = "Bob", avatarUrl = "" });
        bar["G:2"] = 500; bar["G:3"] = 150; bar["G:9"] = 9000;
        string got = null;
        Action<string, List<TGameCenterWrapper.GCFriend>> done = (c, f) => got = c + ": " + string.Join(", ", f.Select(x => x._Alias + " " + x._Value));
        TGameCenterWrapper.EventRetrieveFriendsToBeatFinished += done;
        gc.RetrieveFriendToBeatAndChallenge("barlocation", 200);
        Host.Frames(2);
        TGameCenterWrapper.EventRetrieveFriendsToBeatFinished -= done;
        Assert.Equal("barlocation: Ann 500, Player 200, Bob 150", got);
        // A friend scoring above the given value is returned, skipping the player's own entry: 180
        // gives Ann, not the player at 200, and a value above every score gives null.
        Assert.Equal("Ann", gc.GetFriendToBeat(300)._Alias);
        Assert.Equal("Ann", gc.GetFriendToBeat(180)._Alias);
        Assert.Null(gc.GetFriendToBeat(600));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J7_PushTokenIsPostedToTheServerOnlyWhenOnline()
    {
        var listener = new HttpListener();
        int port = 0;
        // Ports are tried upward from a random start in the 49152 range; a port that fails to
        // start gets a new listener, and the loop ends at the first listener that starts.
        for (int p = 49152 + new System.Random().Next(10000); listener.Prefixes.Count == 0; p++)
            try { listener.Prefixes.Add("http://127.0.0.1:" + p + "/"); listener.Start(); port = p; } catch (HttpListenerException) { listener = new HttpListener(); }
        var posts = new List<string>();
        // The server records each request's method, path and body and answers "ok"; it ends when
        // listener.Stop makes GetContext throw.
        Task serve = Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    var ctx = listener.GetContext();
                    using (var r = new StreamReader(ctx.Request.InputStream)) lock (posts) posts.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + r.ReadToEnd());
                    var body = System.Text.Encoding.UTF8.GetBytes("ok");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        });
        // The push URL is set before the game starts, so the boot posts to the local server.
        LoaderScene.PushUrl = "http://127.0.0.1:" + port;
        try
        {
            string dir = Game.Start(false);
            // Offline, nothing is posted and the sent key is not even created.
            Application.internetReachability = NetworkReachability.NotReachable;
            Boot();
            Assert.Empty(posts);
            Assert.False(PlayerPrefs.HasKey("PushTokenSent2"));

            Relaunch(dir);
            var until = DateTime.UtcNow.AddSeconds(5);
            // The post runs on its own, so frames are pumped for up to five real seconds until the
            // sent key turns 1.
            while (PlayerPrefs.GetInt("PushTokenSent2") == 0 && DateTime.UtcNow < until) { Host.Frame(); System.Threading.Thread.Sleep(5); }
            Assert.Equal(1, PlayerPrefs.GetInt("PushTokenSent2"));
            // The body carries the token as 64 uppercase hex digits.
            Assert.Matches("^POST /registertoken token=[0-9A-F]{64}$", posts.Single());
            Assert.Empty(Host.Errors);
        }
        finally { LoaderScene.PushUrl = ""; listener.Stop(); serve.Wait(1000); }
    }

    [Fact]
    public void J8_SecurePrefsKeepValuesHiddenAcrossLaunchesAndMigrate()
    {
        string dir = Game.Start();
        SecurePrefs.SetInt("Coins", 42); SecurePrefs.SetFloat("Volume", 0.5f); SecurePrefs.SetString("Name", "Zażółć");
        PlayerPrefs.SetInt("OldPlain", 7);
        // Encrypted keys are not stored under their plain names, and no stored value shows the
        // plain text.
        Assert.False(PlayerPrefs.HasKey("Coins"));
        Assert.DoesNotContain(PlayerPrefs.All, p => p.Value.Contains("Zażółć"));
        int launch = LaunchCounter.LaunchNum;

        Relaunch(dir);
        // Each launch adds one to LaunchCounter.LaunchNum, and the plain LaunchNum pref mirrors
        // it.
        Assert.Equal(launch + 1, LaunchCounter.LaunchNum);
        Assert.Equal(LaunchCounter.LaunchNum, PlayerPrefs.GetInt("LaunchNum"));
        Assert.Equal(42, SecurePrefs.GetInt("Coins", 0));
        Assert.Equal(0.5f, SecurePrefs.GetFloat("Volume", 0f));
        Assert.Equal("Zażółć", SecurePrefs.GetString("Name", ""));
        // A missing key returns the given default.
        Assert.Equal(3, SecurePrefs.GetInt("Missing", 3));

        // Moving a key to encrypted returns its value and deletes the plain key; moving it back
        // removes the encrypted key, so a second move finds nothing and returns null.
        Assert.Equal(7, SecurePrefs.FromUnencrypredToEncrypted("OldPlain", SecurePrefs.KeyType.Int));
        Assert.False(PlayerPrefs.HasKey("OldPlain"));
        Assert.Equal(7, SecurePrefs.GetInt("OldPlain", 0));
        Assert.Equal(42, SecurePrefs.FromEncryptedToUnencrypted("Coins", SecurePrefs.KeyType.Int));
        Assert.Equal(42, PlayerPrefs.GetInt("Coins"));
        Assert.False(SecurePrefs.HasKey("Coins"));
        Assert.Null(SecurePrefs.FromEncryptedToUnencrypted("Coins", SecurePrefs.KeyType.Int));

        // HashPure gives the standard SHA-1 digest of "abc" as lowercase hex.
        Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", SHA1.HashPure("abc"));
        var t = new DateTime(2015, 3, 4, 5, 6, 7);
        Util.SaveTime("LastPlay", t);
        Assert.Equal(t, Util.LoadTime("LastPlay"));
        // Equal bytes give matching CRCs, while the same bytes in another order do not.
        Assert.True(Util.CompareCRC(Util.GetCRC(new byte[] { 1, 2 }), Util.GetCRC(new byte[] { 1, 2 })));
        Assert.False(Util.CompareCRC(Util.GetCRC(new byte[] { 1, 2 }), Util.GetCRC(new byte[] { 2, 1 })));
        Assert.Empty(Host.Errors);
    }
}
