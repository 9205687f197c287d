// Scene 1 "Menu": the objects the Menu scene file holds. Menu camera: orthographic, 36 screen pixels a unit, (0,0) at
// screen (640,360). News files: CK_NEWS_URL (a base URL ending in /), else file://<persistentDataPath>/news/
// (version.txt, news.png, link.txt; upsell.png for the upsell screen).
using System;
using UnityEngine;

public static class MenuScene
{
    /// <summary>
    /// Build sets this font first; Text gives every TextMesh this font, so it must be set before
    /// the first Text call.
    /// </summary>
    static Font s_Font;

    static GameObject Quad(string name, Transform parent, float x, float y, float w, float h, bool collider = false)
    {
        // The texture is named after the object, lowercased with spaces turned into underscores:
        // "News Board" shows news_board.
        var go = Kit.Shown(name, parent, new Vector3(x, y, 0f), new Vector3(w, h, 1f), name.ToLowerInvariant().Replace(' ', '_'));
        // The BoxCollider has its default size, which then scales with the quad.
        if (collider) go.Add<BoxCollider>();
        return go;
    }

    static TextMesh Text(GameObject go, string text, float size, TextAnchor anchor = TextAnchor.MiddleLeft)
    {
        // The MeshRenderer is added before the TextMesh, so Screen, which needs a renderer, can
        // list the text.
        go.Add<MeshRenderer>();
        return go.Add<TextMesh>(t => { t.text = text; t.font = s_Font; t.characterSize = size; t.anchor = anchor; });
    }

    /// <summary>
    /// This reads the TextMesh and its characterSize, so Text must already have run on go; w and h
    /// become _MaxSize.
    /// </summary>
    static LocalizationTextMesh Localized(GameObject go, string id, float w, float h)
    {
        return go.Add<LocalizationTextMesh>(l =>
        {
            l._TextMesh = go.GetComponent<TextMesh>(); l._TextID = id;
            l._MaxSize = new Vector3(w, h, 0f); l._MaxCharacterSize = l._TextMesh.characterSize;
        });
    }

    // A menu button on its black strip: text from the localization table, collider over the text box.
    static GameObject Button(string name, Transform container, string id, float delay)
    {
        // Buttons start at x -30, off the left of the screen; BlackStrip moves them to -12 after
        // their delay, which at 36 pixels a unit puts the text at screen x 208.
        var go = Kit.Obj(name, container, -30f, 0f);
        Text(go, "", 0.6f);
        Localized(go, id, 9f, 1.2f);
        // With centre 5 and width 10, the collider spans x 0 to 10, to the right of the
        // left-anchored text.
        go.Add<BoxCollider>(c => { c.center = new Vector3(5f, 0f, 0f); c.size = new Vector3(10f, 1.6f, 1f); });
        go.Add<BlackStrip>(s =>
        {
            s.start_adnroid = new Vector3(-30f, 0f, 0f); s.stop_adnroid = new Vector3(-12f, 0f, 0f);
            s.delay = delay; s._TimeEnter = 0.5f; s._AnimWlot = Kit.Ramp(0f, 1f);
        });
        // The strip is centred at 5 and 11 wide, so it reaches 0.5 past each end of the collider.
        Quad("Black Strip", go.transform, 5f, 0f, 11f, 1.8f);
        return go;
    }

    /// <summary>
    /// Icons are square quads with a glow child 1.2 times their size; the AnimButton reports to
    /// client, or to the icon itself when no client is given.
    /// </summary>
    static GameObject Icon(string name, Transform parent, float x, float y, float size, Camera cam, GameObject client = null)
    {
        var go = Quad(name, parent, x, y, size, size, true);
        var glow = Quad("Glow", go.transform, 0f, 0f, 1.2f, 1.2f);
        go.Add<icon>(i => { i.glow = glow; i.iconRenderer = go.GetComponent<Renderer>(); i.GUICamera = cam; });
        go.Add<AnimButton>(a => a.client = client ?? go);
        return go;
    }

    public static void Build()
    {
        // The font's material is a blank "menu_font" material.
        s_Font = new Font("menu_font") { material = Kit.Mat("menu_font") };
        // CK_NEWS_URL takes precedence; file names are appended to it directly, so the base must
        // end in '/'.
        string news = Environment.GetEnvironmentVariable("CK_NEWS_URL") ?? Kit.DataUrl("news/");

        // Orthographic size 10 shows 20 units over 720 pixels, which is 36 pixels a unit.
        var cam = Kit.Obj("Menu Camera", null, 0f, 0f, -10f).Add<Camera>(c => { c.orthographic = true; c.orthographicSize = 10f; });
        cam.tag = "MainCamera";
        Kit.Obj("GameInput").Add<GameInput>();
        var sounds = Kit.Obj("Sounds");
        sounds.Add<Sounds>(s =>
        {
            s.click_in = Kit.Sound("click_in", sounds.transform); s.click_out = Kit.Sound("click_out", sounds.transform);
            s.wall_wood_hit = Kit.Sound("wall_wood_hit", sounds.transform);
        });
        var light = Kit.Obj("light1", null, 0f, 5f, -5f);
        // Only light_menu_off, 0.5 s long, is added, and it does not play automatically.
        var lightAnim = light.Add<Animation>(a => { a.playAutomatically = false; });
        lightAnim.AddClip(Kit.Clip("light_menu_off", 0.5f), "light_menu_off");
        light.Add<Light>();
        Localization.Add();

        // "Menu" holds Back, then the Container, and is Back's AnimButton client: both take the button's action,
        // Back first (clearing its press) since the Container hides Back.
        var menu = Kit.Obj("Menu");
        var back = Icon("Back", menu.transform, -14f, 7.5f, 2f, cam, menu);
        // Because start equals end, Back does not slide; it starts inactive.
        back.Add<ButtonsWlot>(b => { b.start = new Vector3(-14f, 7.5f, 0f); b.end = b.start; });
        back.SetActive(false);

        var container = Kit.Obj("Container", menu.transform, 0f, 6f);
        var t = container.transform;
        // The delays rise by 0.1 s from Play to Buy, so the strips enter one after another.
        var play = Button("1 Play", t, "CK1_MENU_PLAY", 0f);
        play.Add<Animation>();
        var winter = Button("2 Winter Play", t, "CK1_007", 0.1f);
        var scores = Button("3 Highscores", t, "CK1_MENU_SCORES", 0.2f);
        var extras = Button("4 Extras", t, "CK1_MENU_NEWS", 0.3f);
        // The "!" on Extras starts hidden, while the one on the CK3 button, at x 9.5, starts
        // shown.
        var exclamation = Text(Kit.Obj("Exclamation", extras.transform), "!", 0.8f).gameObject;
        exclamation.SetActive(false);
        var ck3 = Button("5 CK3 Preview", t, "CK1_MENU_CK3", 0.4f);
        var exclamationPromo = Text(Kit.Obj("ExclamationPromo", ck3.transform, 9.5f, 0f), "!", 0.8f).gameObject;
        var buy = Button("6 Buy Extra Stuff", t, "CK1_MENU_BUY", 0.5f);

        var screen1 = Kit.Obj("Screen1");
        var androidNews = Kit.Obj("Android News", screen1.transform);
        var board = Quad("News Board", androidNews.transform, 2f, 0.5f, 16f, 9f, true);
        var iosNews = Kit.Obj("iOS News", screen1.transform);
        // Both screens start inactive.
        screen1.SetActive(false);
        var screen2 = Kit.Obj("Screen2");
        Quad("Upsell", screen2.transform, 2f, 0.5f, 16f, 9f).Add<UpsellTexture>(u => { u.Android = Kit.Tex("upsell_android"); u.useDownloaded = true; });
        var iapAndroid = Kit.Obj("IAP Android", screen2.transform, 2f, -5.5f);
        var price = Text(Kit.Obj("Price", iapAndroid.transform), "", 0.6f, TextAnchor.MiddleCenter);
        // The price text gets a 6 x 1.2 _MaxSize and a 0.6 character size.
        price.gameObject.Add<LocalizationTextMeshFont>(l => { l._TextMesh = price; l._MaxSize = new Vector3(6f, 1.2f, 0f); l._MaxCharacterSize = 0.6f; });
        screen2.SetActive(false);

        container.Add<Container>(c =>
        {
            // The container is shown at x 0 and hidden at x -40, and each move takes 0.5 s.
            c.ShowPos = new Vector3(0f, 6f, 0f); c.HidePos = new Vector3(-40f, 6f, 0f);
            c.ScreenAnimTime = 0.5f; c.ScreenAnimCurve = Kit.Ramp(0f, 1f);
            c.backButton = back.GetComponent<ButtonsWlot>();
            // Buttons keeps the menu's top-to-bottom order, with Play first.
            c.Buttons = Array.ConvertAll(new[] { play, winter, scores, extras, ck3, buy }, b => b.GetComponent<BlackStrip>());
            c.PlayButton = play; c.WinterPlayButton = winter; c.HighscoresButton = scores; c.BuyExtraStuff_Android = buy;
            c.ExtrasButton = extras; c.CK2Preview = ck3; c.Baner = board; c.Screen1 = screen1; c.Screen2 = screen2;
            c.Exclamation = exclamation; c.ExclamationPromo = exclamationPromo;
            c.light1 = light.GetComponent<Light>(); c.camera = cam;
        });

        var idNews = Kit.Obj("IDNews").Add<IDNews>(n =>
        {
            n._Board = board.GetComponent<Renderer>();
            // All three news files are fetched from the same base: news.png, version.txt and
            // link.txt.
            n._TextureAdressAndroid = news + "news.png"; n._AndroidNewsVersionAdress = news + "version.txt"; n._AndroidLink = news + "link.txt";
        });
        // The Container is built before IDNews exists, so its _IDNews is filled in here
        // afterwards.
        container.GetComponent<Container>()._IDNews = idNews;
        Kit.Obj("DownloadTexture").Add<DownloadTexture>(d =>
        {
            d.PicAdress_Android = news + "upsell.png"; d.VerAdress_Android = news + "version.txt"; d.LnkAdress_Android = news + "link.txt";
        });

        var icons = Kit.Obj("Icons").transform;
        // The six icons run along y -8 at x 2, 4.5 … 14.5; index 3 is kept as the dialog's
        // game-center button.
        string[] names = { "1 iD", "2 facebook", "3 twitter", "4 Game Center", "5 Google Plus", "6 more games" };
        var gameCenter = (GameObject)null;
        for (int i = 0; i < names.Length; i++)
        {
            var ic = Icon(names[i], icons, 2f + 2.5f * i, -8f, 2f, cam);
            if (i == 3) gameCenter = ic;
        }
        Icon("Minicans", icons, 14f, 5f, 3f, cam);

        Kit.Obj("DialogMainMenu").Add<DialogMainMenu>(d =>
        {
            d._BtnNews = extras; d._BtnScores = scores; d._BtnGameCenter = gameCenter;
            d._IAP_IOS = Kit.Obj("IAP iOS"); d._IAP_ANDROID = iapAndroid; d._IAP_Price = price;
            d._ExclamationMark = exclamation.transform; d._TextNews = extras.GetComponent<LocalizationTextMesh>();
            d._AndroidNews = androidNews; d._iOSNews = iosNews;
            // There are no Android news buttons and no banners.
            d._AndroidNewsButtons = new DialogMainMenu.AndroidBtn[0]; d._Banners = new DialogMainMenu.BannerData[0];
        });
        // The logo texture comes from the "CK1_LOGO" row that Localization.Add builds.
        Quad("Logo", null, 6f, 6.5f, 8f, 3f).Add<LocalizationTexture>(l => l._TextID = "CK1_LOGO");
        var promo = Quad("Reklama Banner", null, 10f, -4f, 8f, 2f, true);
        Kit.Obj("Reklama").Add<Reklama>(r =>
        {
            r.GUICamera = cam; r.Banner = promo;
            // The other platforms' lists are empty; ReklamyAndroid and AppAndroidURL pair up by
            // index, two entries each.
            r.Reklamy = r.ReklamyHD = new Texture2D[0]; r.AppURL = r.AppURLHD = new string[0];
            r.ReklamyAndroid = new[] { Kit.Tex("banner_ck3"), Kit.Tex("banner_minicans") };
            r.AppAndroidURL = new[] { "market://details?id=pl.lorlarix.canknockdown3", "market://details?id=pl.lorlarix.minicans" };
        });
        Kit.Obj("MenuGUI").Add<MenuGUI>();
        Kit.Obj("id_console").Add<id_console>(c => c.wallpaper = Kit.Tex("console_wallpaper"));
    }
}
