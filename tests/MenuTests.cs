// Jobs J9–J13 (scene "Menu"). Buttons at x 388; with all six shown (3rd launch on, online) y: Play 540, Winter Play 468,
// Highscores 396, Extras 324, CK3 preview 252, Buy Extra Stuff 180. Back (136,630), news banner (712,378), icons y 72 at
// x 712 + 90 n (1 iD … 6 more games), Minicans (1144,540), CONSOLE (50,700).
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the Menu scene through the Host harness by tapping screen points from the
/// layout above. It then checks the loaded scene, PlayerPrefs, the Container panels and that
/// Host.Errors stayed empty.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Product id that Menu(owned: true) grants to the store stub so the menu finds the full
    /// version bought.
    /// </summary>
    const string Sku = "pl.lorlarix.canknockdownfull";

    // The Menu as the given launch finds it, with the news files (null: none) in the data folder.
    static string Menu(int launch = 5, string version = "5", bool owned = false)
    {
        // Game.Start(false) returns the data folder the news files go into, and Menu hands that
        // folder back so a test can restart on it with Host.Reset(dir).
        string dir = Game.Start(false);
        // The purchase is granted before Host.Boot and the scene load, so everything built
        // afterwards can see it.
        if (owned) Prime31.GoogleIAB.grantPurchaseForTest(Sku);
        // The news files are written only after this boot and its two seconds, so they are in
        // place by the time the Menu level loads below.
        Host.Boot(); Host.Run(2f);
        // A null version writes no news folder at all, which the online case of
        // AFailedNewsDownloadLeavesTheMenuAsItWas relies on.
        if (version != null)
        {
            Directory.CreateDirectory(Path.Combine(dir, "news"));
            File.WriteAllText(Path.Combine(dir, "news", "version.txt"), version);
            // Tests compare this exact link string against Host.OpenedUrls.
            File.WriteAllText(Path.Combine(dir, "news", "link.txt"), "http://127.0.0.1:9/news");
            // A freshly created 32 by 16 texture encoded to PNG serves as the banner image.
            File.WriteAllBytes(Path.Combine(dir, "news", "news.png"), Png(32, 16));
        }
        // LaunchCounter reads its count once a process: set it as this launch's process would have it.
        typeof(LaunchCounter).GetField("m_nLaunchNum", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, launch);
        // Cleared alongside the launch counter so the ads manager also starts this load at zero.
        IDAdsManager.launchNo = 0;
        Application.LoadLevel("Menu");
        // 1.2 seconds lets the menu settle before a test's first tap; the same wait follows every
        // other Menu load in these tests.
        Host.Run(1.2f);
        return dir;
    }

    /// <summary>
    /// Returns the PNG bytes of a new w by h texture; the exclamation test reads the width (8) back
    /// from the banner to tell which image it shows.
    /// </summary>
    static byte[] Png(int w, int h)
    {
        var t = new Texture2D(w, h);
        return t.EncodeToPNG();
    }

    static GameObject Find(string name) { return GameObject.Find(name); }
    /// <summary>
    /// False both when Find returns nothing, as GameObject.Find skips inactive objects, and when
    /// the object or a parent is inactive.
    /// </summary>
    static bool Active(string name) { var go = Find(name); return go != null && go.activeInHierarchy; }
    /// <summary>
    /// The menu's Container singleton, whose panels, ShowPos/HidePos and button objects the asserts
    /// read.
    /// </summary>
    static Container Box { get { return Container.instance; } }

    [Fact]
    public void PlayLoadsTheBarLevelWithTheBarBoard()
    {
        Menu();
        Assert.Empty(Host.Errors);
        // Taps Play at its full six-button position (launch 5, news present); the third argument
        // is 0.1f here and in the other taps that load a scene.
        Game.Tap(388, 540, 0.1f);
        Assert.Equal("Level 1", Host.LoadedScene);
        // Play stores its board choice under "SelectedBoard" as well as loading the level.
        Assert.Equal("barlocation", PlayerPrefs.GetString("SelectedBoard"));
    }

    /// <summary>
    /// Cases: owned loads the winter level; not owned and online opens the upsell with the menu
    /// slid to HidePos; not owned and offline opens nothing and leaves the menu at ShowPos.
    /// </summary>
    [Theory]
    [InlineData(false, true)]
    [InlineData(false, false)]
    [InlineData(true, false)]
    public void WinterPlayNeedsTheFullVersion(bool owned, bool online)
    {
        // The finally sets IDAdsManager.adsDisabled back to false whichever case runs, so one
        // case's state does not reach the next test.
        try
        {
            Menu(owned: owned);
            // Reachability is set after the menu has loaded, so it only decides what the Winter
            // Play tap does.
            Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            // Owned: no Buy Extra Stuff strip, so Winter Play sits a row lower.
            Game.Tap(388, owned ? 396 : 468);
            if (owned)
            {
                Assert.Equal("Level 2", Host.LoadedScene);
                Assert.Equal("winterlocation", PlayerPrefs.GetString("SelectedBoard"));
                return;
            }
            Assert.Equal("Menu", Host.LoadedScene);
            Assert.Equal(online, Box.Screen2.activeSelf);
            Assert.Equal(online ? Box.HidePos : Box.ShowPos, Box.transform.localPosition);
            // GetString returns "" for an unset key, so this shows no board was stored when no
            // level loaded.
            Assert.Equal("", PlayerPrefs.GetString("SelectedBoard"));
            // The upsell offers Back, and Back brings the menu in.
            Assert.Equal(online, Active("Back"));
            // Back is tapped even offline, where it is not active; in every case the menu must end
            // at ShowPos with Screen2 closed.
            Game.Tap(136, 630);
            Assert.False(Box.Screen2.activeSelf);
            Assert.Equal(Box.ShowPos, Box.transform.localPosition);
            Assert.Empty(Host.Errors);
        }
        finally { IDAdsManager.adsDisabled = false; }
    }

    [Fact]
    public void HighscoresShowsTheLeaderboards()
    {
        Menu();
        Game.Tap(388, 396);
        // The Play Games stub records which native screen was asked for; Highscores asks for the
        // leaderboards and leaves the menu in place at ShowPos.
        Assert.Equal("leaderboards", Prime31.PlayGameServices.lastShown);
        Assert.Equal(Box.ShowPos, Box.transform.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExtrasOpensTheNewsAndBackBringsTheMenu()
    {
        Menu();
        // File version "5" with no NewsVersion stored yet counts as unseen news, so the badge
        // shows on load.
        Assert.True(Box.Exclamation.activeSelf);
        Game.Tap(388, 324);
        Assert.True(Box.Screen1.activeSelf);
        Assert.True(Active("Back"));
        // Opening Extras clears the badge and saves the file's version, 5, as seen.
        Assert.False(Box.Exclamation.activeSelf);
        Assert.Equal(5, PlayerPrefs.GetInt("NewsVersion"));
        Game.Tap(712, 378);
        Assert.Contains("http://127.0.0.1:9/news", Host.OpenedUrls);
        Game.Tap(136, 630);
        Assert.False(Box.Screen1.activeSelf);
        Assert.False(Active("Back"));
        Assert.Equal(Box.ShowPos, Box.transform.localPosition);
        // Back let go of its press: a banner tap on the news opened again leaves the panel open.
        Game.Tap(388, 324);
        Game.Tap(712, 378);
        Assert.True(Box.Screen1.activeSelf);
        // Panel still open and menu still at HidePos: the second banner tap only tried the link
        // and was not taken as a Back press.
        Assert.Equal(Box.HidePos, Box.transform.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Ck3PreviewLoadsThePromo()
    {
        Menu();
        // The promo badge shows before the first visit; the tap then records PROMO_CK3 as 1.
        Assert.True(Box.ExclamationPromo.activeSelf);
        Game.Tap(388, 252, 0.1f);
        Assert.Equal("Promo", Host.LoadedScene);
        Assert.Equal(1, PlayerPrefs.GetInt("PROMO_CK3"));
    }

    [Fact]
    public void BuyExtraStuffShowsTheUpsellWithTheStorePrice()
    {
        Menu();
        Game.Tap(388, 180);
        Assert.True(Box.Screen2.activeSelf);
        Assert.True(Active("Back"));
        // The store price 0.99 USD is shown with the part before the point wrapped in a size-60
        // tag and the cents and currency after it.
        Assert.Equal("<size=60>0</size>.99 USD", Find("Price").GetComponent<TextMesh>().text);
        Assert.Equal("upsell_android", Find("Upsell").GetComponent<Renderer>().material.mainTexture.name);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Launches 1 and 2 hide the Extras and CK3 preview strips; from launch 3 they show.
    /// </summary>
    [Theory]
    [InlineData(1, false)]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void ExtrasAndCk3StayHiddenForTheFirstLaunches(int launch, bool shown)
    {
        Menu(launch);
        Assert.Equal(shown, Box.ExtrasButton.activeSelf);
        Assert.Equal(shown, Box.CK2Preview.activeSelf);
        // The strips close up: Play sits two rows lower without them.
        Game.Tap(388, shown ? 540 : 396, 0.1f);
        Assert.Equal("Level 1", Host.LoadedScene);
    }

    [Fact]
    public void IconsOpenTheirPagesOnlyOnlineAndMinicansLoadsTheMinigame()
    {
        Menu();
        // Offline first: taps on icons 1, 2, 3 and 6 (x 712, 802, 892, 1162) must open nothing.
        Application.internetReachability = NetworkReachability.NotReachable;
        foreach (int x in new[] { 712, 802, 892, 1162 }) Game.Tap(x, 72, 0.3f);
        Assert.Empty(Host.OpenedUrls);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        foreach (int x in new[] { 712, 802, 892, 1162 }) Game.Tap(x, 72, 0.3f);
        // The URLs come in tap order; icon 4 is left out of the loop as it shows a native screen
        // rather than a page.
        Assert.Equal(new[] { "http://www.studio.example", "http://www.facebook.com/examplestudio.fan?sk=wall",
            "https://twitter.com/#!/examplestudiogames", "http://studio.example/MoreGames/" }, Host.OpenedUrls);
        // Icon 4, at 712 + 90·3 = 982, asks for the achievements screen.
        Game.Tap(982, 72, 0.3f);
        Assert.Equal("achievements", Prime31.PlayGameServices.lastShown);
        Assert.Empty(Host.Errors);
        Game.Tap(1144, 540, 0.1f);
        Assert.Equal("Minicans", Host.LoadedScene);
    }

    [Fact]
    public void GooglePlusSignsOutAndInAndTheIconAlphaFollows()
    {
        Menu();
        // Icon 5 sits at 712 + 90·4 = 1072.
        var icon = Find("5 Google Plus").GetComponent<Renderer>();
        Assert.True(Prime31.PlayGameServices.isSignedIn());
        // Each tap toggles sign-in: signed out the icon fades to alpha 0.35, signed in it returns
        // to 1, both checked to 2 decimals.
        Game.Tap(1072, 72);
        Assert.False(Prime31.PlayGameServices.isSignedIn());
        Assert.Equal(0.35f, icon.material.color.a, 2);
        Game.Tap(1072, 72);
        Assert.True(Prime31.PlayGameServices.isSignedIn());
        Assert.Equal(1f, icon.material.color.a, 2);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(4, "5", true)]
    [InlineData(5, "5", false)]
    public void ExclamationShowsOnlyForNewerNews(int seen, string version, bool shown)
    {
        // Unlike Menu, this calls Game.Start() without false and loads the Menu level with no
        // Host.Boot.
        string dir = Game.Start();
        // Seen 4 against file 5 shows the badge, seen 5 against 5 does not: only a newer version
        // counts.
        PlayerPrefs.SetInt("NewsVersion", seen);
        Directory.CreateDirectory(Path.Combine(dir, "news"));
        File.WriteAllText(Path.Combine(dir, "news", "version.txt"), version);
        File.WriteAllText(Path.Combine(dir, "news", "link.txt"), "x");
        File.WriteAllBytes(Path.Combine(dir, "news", "news.png"), Png(8, 8));
        Application.LoadLevel("Menu");
        Host.Run(1.2f);
        Assert.Equal(shown, Box.Exclamation.activeSelf);
        // Width 8 shows the banner took news.png from disk in both cases, whether or not the badge
        // shows.
        Assert.Equal(8, Box.Baner.GetComponent<Renderer>().material.mainTexture.width);
    }

    /// <summary>
    /// Cases: online with no news files written, where Extras stays shown; offline with files
    /// present, where Extras is hidden.
    /// </summary>
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void AFailedNewsDownloadLeavesTheMenuAsItWas(bool online, bool files)
    {
        Menu(5, files ? "5" : null);
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        // Offline is set only after the first load, so the Menu is loaded again to come up without
        // a connection.
        if (!online) { Application.LoadLevel("Menu"); Host.Run(1.2f); }
        Assert.False(Box.Exclamation.activeSelf);
        // The banner keeps its own news_board texture and the badge stays off.
        Assert.Equal("news_board", Box.Baner.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(online, Box.ExtrasButton.activeSelf);
        if (online)
        {
            Game.Tap(388, 324);
            Game.Tap(712, 378);
            Assert.Empty(Host.OpenedUrls);
            // GetInt returns the −1 default only for an unset key, so NewsVersion was never
            // written.
            Assert.Equal(-1, PlayerPrefs.GetInt("NewsVersion", -1));
        }
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Polish maps to Polish and German to German, while Portuguese ends on English; German's Play
    /// text still reads ".: PLAY".
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.Polish, LocalizationManager.ELanguageID.POLISH, ".: GRAJ")]
    [InlineData(SystemLanguage.German, LocalizationManager.ELanguageID.GERMAN, ".: PLAY")]
    [InlineData(SystemLanguage.Portuguese, LocalizationManager.ELanguageID.ENGLISH, ".: PLAY")]
    public void TheLanguageFollowsTheSystemLanguage(SystemLanguage system, LocalizationManager.ELanguageID language, string play)
    {
        Game.Start(false);
        // The system language is set before Host.Boot so the localization manager sees it at
        // startup.
        Application.systemLanguage = system;
        Host.Boot(); Host.Run(2.5f);
        var lm = TSingleton<LocalizationManager>.singleton;
        Assert.Equal(language, lm.SelectedLanguage);
        Assert.Equal(play, lm.GetText("CK1_MENU_PLAY"));
        Assert.Equal(play, Find("1 Play").GetComponent<TextMesh>().text);
        // An unknown id gives an empty string.
        Assert.Equal("", lm.GetText("NO_SUCH_ID"));
    }

    [Fact]
    public void KeysSwitchTheLanguageAndTextsTexturesAndFontsFollow()
    {
        string dir = Menu();
        var buy = Find("6 Buy Extra Stuff").GetComponent<TextMesh>();
        // 0.6 is the English character size of the Buy Extra Stuff text, checked to 3 decimals.
        Assert.Equal(0.6f, buy.characterSize, 3);
        // Alpha6 switches to Polish and Alpha1 back to English, which is saved as SelectedLanguage
        // 1.
        Host.Key(KeyCode.Alpha6); Host.PlayInput();
        Assert.Equal(".: KUP DODATKOWE RZECZY", buy.text);
        Assert.Equal("logo_pl", Find("Logo").GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal("font_POLISH", buy.font.name);
        // Longer than its 9-unit box: it shrinks to fit.
        Assert.True(buy.characterSize < 0.6f);
        // The fitted text's rendered width lands between 8.9 and 9.01 units.
        Assert.InRange(buy.GetComponent<Renderer>().bounds.size.x, 8.9f, 9.01f);
        // Opens the upsell so the Price text exists and its font can be checked in both languages.
        Game.Tap(388, 180);
        Assert.Equal("font_POLISH", Find("Price").GetComponent<TextMesh>().font.name);
        Host.Key(KeyCode.Alpha1); Host.PlayInput();
        Assert.Equal("menu_font", Find("Price").GetComponent<TextMesh>().font.name);
        Assert.Equal(".: BUY EXTRA STUFF", buy.text);
        Assert.Equal(0.6f, buy.characterSize, 3);
        Assert.Equal("menu_font", buy.font.name);
        Assert.Equal("logo_en", Find("Logo").GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedLanguage"));
        Assert.Empty(Host.Errors);
        // The language picked stays on the next start.
        Host.Key(KeyCode.Alpha6); Host.PlayInput();
        Host.Reset(dir); Scenes.RegisterAll(); Host.Boot(); Host.Run(2.5f);
        buy = Find("6 Buy Extra Stuff").GetComponent<TextMesh>();
        Assert.Equal(".: KUP DODATKOWE RZECZY", buy.text);
        // A text whose parent is hidden when the language changes is fitted to its box once shown.
        var container = Find("Container");
        // The Container is hidden while switching back to English and shown afterwards; the text
        // must then be back at size 0.6.
        container.SetActive(false);
        Host.Key(KeyCode.Alpha1); Host.PlayInput();
        container.SetActive(true);
        Assert.Equal(0.6f, buy.characterSize, 3);
    }

    [Fact]
    public void ConsoleOpensAddsLinesKeepsItsStateAndResetsTheSave()
    {
        Menu();
        // The CONSOLE tap opens an immediate-mode GUI console; GUI.Drawn holds each drawn control
        // as its kind, caption and rect.
        Game.Tap(50, 700, 0.1f);
        Assert.Contains("Button 'EXIT CONSOLE' (20,160,280,40)", GUI.Drawn);
        // One tap at (480,600) and two at (480,500); after them the label's escaped text starts
        // with an empty line, 0, 1 and another empty line.
        Game.Tap(480, 600, 0.1f);
        Game.Tap(480, 500, 0.1f);
        Game.Tap(480, 500, 0.1f);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("Label '\\n0\\n1\\n\\n"));
        // After a reload of the Menu the console is still open, its 'add line' button still drawn.
        Application.LoadLevel("Menu");
        Host.Run(1.2f);
        Assert.Contains("Button 'add line' (330,200,300,40)", GUI.Drawn);
        // Closing it saves consoleVisible as 0 and leaves only the small CONSOLE button drawn.
        Game.Tap(160, 540, 0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("consoleVisible"));
        Assert.Contains("Button 'CONSOLE' (0,0,100,40)", GUI.Drawn);
        Game.Tap(50, 700, 0.1f);
        // Reopened, the tap at (160,40) deletes both LaunchNum and consoleVisible from the save.
        Game.Tap(160, 40, 0.1f);
        Assert.False(PlayerPrefs.HasKey("LaunchNum"));
        Assert.False(PlayerPrefs.HasKey("consoleVisible"));
        Assert.Empty(Host.Errors);
    }
}
