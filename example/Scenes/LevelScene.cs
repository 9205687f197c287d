// Scenes "Level 1" (bar) and "Level 2" (winter): the objects their scene files hold. The ball leaves the counter at z -23
// toward cans on a table at z 7; the GUI hangs in front of its own orthographic camera at x 100 (1 unit = 100 pixels,
// the screen's middle at 640 360): icons Restart 1230 560, Menu 1230 460, Mute 1230 360; Try Again 640 410, Share 740 270;
// Extra Ball 490 360, Later 790 360; Yes 520 310, No 760 310. A throw: swipe 640 60 640 430 0.25.
using UnityEngine;

/// <summary>
/// Build lays out one level scene: the 3D bar or winter set, the thrown ball, the GUI and the game
/// controllers. RegisterLevels makes the three can layouts loadable as resources.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Creates an invisible collider with a tag; it has no renderer, so Screen never lists it.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 p, Vector3 size, string tag)
    {
        var go = Kit.Obj(name, parent, p.x, p.y, p.z);
        go.Add<BoxCollider>(b => b.size = size);
        go.tag = tag;
        return go;
    }
    /// <summary>
    /// Every clip is one second long and none plays automatically; the first name becomes the
    /// default clip, so at least one name is required.
    /// </summary>
    static Animation Anim(GameObject go, params string[] clips)
    {
        var a = go.Add<Animation>(x => x.playAutomatically = false);
        foreach (var c in clips) a.AddClip(Kit.Clip(c, 1f), c);
        a.clip = a[clips[0]].clip;
        return a;
    }
    static TextMesh Text(string name, Transform parent, float x, float y, string text)
    {
        return Kit.Obj(name, parent, x, y).Add<TextMesh>(t => t.text = text);
    }
    /// <summary>
    /// Sets up n icons stacked vertically in one texture: each UV window is 1 wide and 1/n tall and
    /// starts at y i/n, so for n 6 the starts are 0, 1/6 … 5/6.
    /// </summary>
    static GUIIconSwitcher Icons(string name, Transform parent, float x, float y, int n)
    {
        var go = Kit.Shown(name, parent, new Vector3(x, y, 0f), Vector3.one * 0.4f, name);
        go.Add<FastGUITextureC>(f => { f.Wymiary = Vector2.one; f.UvWidth = new Vector2(1f, 1f / n); });
        var uv = new Vector2[n];
        for (int i = 0; i < n; i++) uv[i] = new Vector2(0f, (float)i / n);
        return go.Add<GUIIconSwitcher>(s => s.IconsStartUV = uv);
    }
    // A GUI button: start is where it waits, end where Open slides it.
    static GameObject Button(string name, Transform parent, Vector3 start, Vector3 end, Vector3 size, GameObject client)
    {
        // The texture is "btn_" plus the name, size is the collider's size, and client is the
        // object the AnimButton reports to, or null for none.
        var go = Kit.Shown(name, parent, start, Vector3.one, "btn_" + name);
        go.Add<BoxCollider>(b => b.size = size);
        go.Add<AnimButton>(a => a.client = client);
        go.Add<ButtonsWlot>(w => { w.start = start; w.end = end; });
        return go;
    }
    static GameObject Can(Transform level, float x, float y, string tex, GameObject shadow)
    {
        // Every can shares the one shadow asset through Shadow; its 0.4 x 0.6 x 0.4 box gives the
        // 0.3 half-height that the row heights rely on.
        var can = Kit.Shown("Puszka", level, new Vector3(x, y, 0f), Vector3.one, tex);
        can.Add<BoxCollider>(b => b.size = new Vector3(0.4f, 0.6f, 0.4f));
        can.Add<Rigidbody>();
        can.Add<Puszka>();
        can.Add<Shadow>(s => s.shadow = shadow);
        return can;
    }
    // Levels/Level1: a pyramid of six cans; Level2: its top can is the bonus can; Level3: a bomb in the bottom row.
    static void RegisterLevels()
    {
        // The can shadow and the explosion are built as assets once per call and shared by all
        // three levels.
        var canShadow = Host.MakeAsset(Kit.Shown("CanShadow", null, Vector3.zero, new Vector3(0.5f, 0.2f, 0.01f), "can_shadow"));
        var fx = Kit.Obj("Explosion");
        var flash = Kit.Obj("Light", fx.transform);
        flash.Add<Light>();
        Anim(flash, "flash");
        Host.MakeAsset(fx);
        for (int n = 1; n <= 3; n++)
        {
            // Each level root sits at z 7, the table's depth, so the cans are placed in table
            // coordinates.
            var level = Kit.Obj("Level" + n, null, 0f, 0f, 7f);
            for (int i = 0; i < 6; i++)
            {
                // The rows hold 3, 2 and 1 cans: i 0–2 is row 0, i 3–4 is row 1 and i 5 is row 2.
                int row = i < 3 ? 0 : i < 5 ? 1 : 2;
                // Cans are spaced 0.45 apart. Row 0 gives x -0.45, 0 and 0.45, row 1 (i 3, 4)
                // gives -0.225 and 0.225, and row 2 (i 5) gives 0, so each can sits between the
                // two below it.
                float x = (i - (row == 0 ? 1 : row == 1 ? 3.5f : 5f)) * 0.45f;
                // The rows stand at heights 0.31, 0.92 and 1.53. With a 0.3 half-height, a bottom
                // can stands 0.01 above the table top at y 0, and each row stands 0.01 above the
                // one below. Level 2's top can (i 5) and Level 3's bottom middle can (i 1) get
                // textures of their own.
                var can = Can(level.transform, x, 0.31f + row * 0.61f, n == 2 && row == 2 ? "can_gold" : n == 3 && i == 1 ? "bomb" : "can", canShadow);
                if (n == 2 && row == 2) can.Add<Bonus>();
                if (n == 3 && i == 1) can.Add<Explode>(e => e.fx = fx);
            }
            // The levels are registered as Levels/Level1 to Levels/Level3, which matches the
            // LevelSpawner settings at the end of Build.
            Host.RegisterResource("Levels/Level" + n, Host.MakeAsset(level));
        }
    }

    /// <summary>
    /// winter selects the stump instead of the table, a bluer ambient colour and no lightning;
    /// everything else is the same in both levels.
    /// </summary>
    public static void Build(eLevelID level)
    {
        bool winter = level == eLevelID.Winter;
        // RegisterLevels runs on every Build and builds fresh assets each time.
        RegisterLevels();
        // The camera stands at z -25.24, behind the counter at z -23.33, and faces toward the
        // table at z 7 with a 30-degree field of view.
        var cam = Kit.Obj("Main Camera", null, 0f, 0.95f, -25.24f);
        cam.Add<Camera>(c => c.fieldOfView = 30f).tag = "MainCamera";
        cam.Add<AudioListener>();
        cam.Add<SetRenderPath>(s => s.mobileRenderingPath = RenderingPath.VertexLit);
        cam.Add<FPS_Manager>();
        Kit.Obj("Ambient").Add<SetAmbient>(s => s.Ambient = winter ? new Color(0.6f, 0.7f, 0.9f) : new Color(0.5f, 0.4f, 0.3f));

        var sounds = Kit.Obj("Sounds").Add<Sounds>();
        sounds.click_in = Kit.Sound("click_in", sounds.transform);
        sounds.click_out = Kit.Sound("click_out", sounds.transform);
        sounds.wall_wood_hit = Kit.Sound("wall_wood_hit", sounds.transform);
        // The applause sources sit at the root and no field refers to them; the "Buu" source is
        // kept so it can be given to GameStatus.
        foreach (var s in new[] { "Oklaski1", "Oklaski2", "Oklaski3", "OklaskiShort" }) Kit.Sound(s, null);
        var buu = Kit.Sound("Buu", null);
        Localization.Add();
        Kit.Obj("SocialManager").Add<SocialManager>();

        // The table box is 1 high and centred at y -0.5, so its top is at y 0, where the can rows
        // start; it is 2 deep and centred at z 7, so its front face is at z 6.
        var table = winter ? Kit.Shown("Pien", null, new Vector3(0f, -0.5f, 7f), Vector3.one, "stump") : Kit.Shown("Stol", null, new Vector3(0f, -0.5f, 7f), Vector3.one, "table");
        table.Add<BoxCollider>(b => b.size = new Vector3(4f, 1f, 2f));
        table.tag = "shelf";
        if (winter) table.Add<Pien>();
        // The edge strip spans z 5.94 to 6.00, just inside the table's front face.
        Box("Krawedz", null, new Vector3(0f, -0.05f, 5.97f), new Vector3(4f, 0.1f, 0.06f), "edge");
        Box("Sciana", null, new Vector3(0f, 5f, 10f), new Vector3(40f, 20f, 0.2f), "wall");
        // The counter is 0.1 thick and centred at y 0.35, so its top is at 0.4; the resting ball's
        // shadow sits at 0.401 and the ball's centre at 0.5.
        Box("Blat", null, new Vector3(0f, 0.35f, -23.33f), new Vector3(2.6f, 0.1f, 0.34f), "Untagged");
        // The trigger is 10 x 10 x 4 and centred at z 3, so it covers z 1 to 5 in front of the
        // table. TheTime falls from 1 to 0.2 at 0.4 and climbs back to 1 at 2.
        Kit.Obj("BulletTime", null, 0f, 1f, 3f).Add<BulletTime>(b =>
        {
            b.gameObject.Add<BoxCollider>(c => { c.isTrigger = true; c.size = new Vector3(10f, 10f, 4f); });
            b.TheTime = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.4f, 0.2f), new Keyframe(2f, 1f));
        });
        // Only the bar level has the lightning.
        if (!winter)
        {
            var piorun = Kit.Shown("Piorun", null, new Vector3(0f, 4f, 9.5f), Vector3.one, "lightning");
            piorun.Add<MeshFilter>();
            var ctrls = new Transform[3];
            // The control points sit at x -2, 0 and 2, with the middle one raised by 1.
            for (int i = 0; i < 3; i++) ctrls[i] = Kit.Obj("Ctrl" + i, piorun.transform, -2f + 2f * i, i == 1 ? 1f : 0f).transform;
            // Spine is an RNS added to the same object, and Radius ramps from 0.2 to 0.05.
            piorun.Add<Piorun2>(p => { p.Spine = piorun.Add<RNS>(); p.ExternalCtrls = ctrls; p.Radius = Kit.Ramp(0.2f, 0.05f); });
        }
        var lampa = Kit.Shown("Lampa", null, new Vector3(0f, 6f, 6f), Vector3.one, "lamp");
        Anim(lampa, "Light");
        lampa.Add<AnimSpeedControl>();

        var ballShadow = Host.MakeAsset(Kit.Shown("BallShadow", null, Vector3.zero, new Vector3(0.3f, 0.15f, 0.01f), "ball_shadow"));
        // The ball template waits at y -50, out of sight, and becomes an asset; SwipeControl
        // receives it as Bullet.
        var bullet = Kit.Shown("Bullet", null, new Vector3(0f, -50f, 0f), Vector3.one * 0.24f, "ball");
        bullet.tag = "ball";
        bullet.Add<SphereCollider>();
        bullet.Add<Rigidbody>(r => r.mass = 10f);
        bullet.Add<AudioSource>(a => { a.playOnAwake = false; a.clip = Kit.Snd("ball_hit"); });
        bullet.Add<Ball>();
        bullet.Add<ShadowBall>(s => s.shadow = ballShadow);
        Host.MakeAsset(bullet);

        // The GUI root at x 100 keeps its camera's view away from the 3D set; at 100 pixels a
        // unit, local (5.9, 2) lands at screen 1230 560.
        var gui = Kit.Obj("GUI", null, 100f, 0f, 0f);
        // Orthographic size 3.6 shows 7.2 units, which is 720 pixels; depth 1 draws after the main
        // camera, and clearing only depth keeps the 3D picture underneath.
        var guiCam = Kit.Obj("GUI Camera", gui.transform, 0f, 0f, -10f).Add<Camera>(c => { c.orthographic = true; c.orthographicSize = 3.6f; c.depth = 1f; c.clearFlags = CameraClearFlags.Depth; });
        var g = gui.transform;
        // The tutorial template also sits at x 100, inside the GUI camera's view, and its
        // MrSelfdestruct has a 2-second delay.
        var tutorial = Kit.Obj("Tutorial", null, 100f, -2.6f, 0f);
        var head = Kit.Shown("Arrow Head", tutorial.transform, new Vector3(0f, 2.5f, 0f), Vector3.one * 0.5f, "arrow_head");
        tutorial.Add<TutorialArrow>(t => { t.ArrowHead = head; t.Line = tutorial.Add<LineRenderer>(); });
        tutorial.Add<MrSelfdestruct>(m => m.KillDelay = 2f);
        Host.MakeAsset(tutorial);

        // The resting ball and its shadow sit on the counter at x -0.5, z -23.33.
        var cien = Kit.Shown("PilkaCien", null, new Vector3(-0.5f, 0.401f, -23.33f), new Vector3(0.2f, 0.001f, 0.2f), "ball_shadow");
        var kulka = Kit.Shown("PilkaNaBlacie", null, new Vector3(-0.5f, 0.5f, -23.33f), Vector3.one * 0.2f, "ball");
        kulka.Add<SphereCollider>();
        kulka.Add<Rigidbody>(r => { r.mass = 2f; r.drag = 5f; });
        var naBlacie = kulka.Add<PilkaNaBlacie>(p => { p.Cien = cien; p._Mesh = kulka; });
        // The swipe trigger, 1 x 0.3 x 0.05, sits at z -23, just in front of the resting ball at z
        // -23.33.
        Kit.Obj("SwipeControl", null, 0f, 0.5f, -23f).Add<SwipeControl>(s =>
        {
            s.gameObject.Add<BoxCollider>(b => { b.isTrigger = true; b.size = new Vector3(1f, 0.3f, 0.05f); });
            s.gameObject.Add<DynamicScale>();
            s.KulkaNaBlacie = naBlacie;
            s.Bullet = bullet;
            // Converter runs from 20 at key 16 down to -0.9 at key 50, and falls at every key.
            s.Converter = new AnimationCurve(new Keyframe(16f, 20f), new Keyframe(25f, 9.8f), new Keyframe(30f, 5.2f), new Keyframe(35f, 2.6f),
                new Keyframe(40f, 1f), new Keyframe(45f, -0.1f), new Keyframe(50f, -0.9f));
            s.TutorialPrefab = tutorial;
            s.TutorialParent = gui;
        });

        var gameGui = Kit.Obj("GameGUI", g);
        // GameGUI is the client of the three icons, Share and ChallengeFriends; TryAgain,
        // ExtraBall and ExtraBallLater have no client.
        var client = gameGui;
        // Each icon's end position lies 2 units to the right of its start: Restart moves from x
        // 5.9 (screen 1230) to 7.9 (screen 1430), past the right edge at 1280.
        var off = new Vector3(2f, 0f, 0f);
        var square = new Vector3(0.8f, 0.8f, 0.2f);
        var restart = Button("Restart", g, new Vector3(5.9f, 2f, 0f), new Vector3(5.9f, 2f, 0f) + off, square, client);
        var menu = Button("Menu", g, new Vector3(5.9f, 1f, 0f), new Vector3(5.9f, 1f, 0f) + off, square, client);
        var mute = Button("Mute", g, new Vector3(5.9f, 0f, 0f), new Vector3(5.9f, 0f, 0f) + off, square, client);
        var muteButton = mute.GetComponent<AnimButton>();
        muteButton.T1 = Kit.Tex("btn_sound_on"); muteButton.T2 = Kit.Tex("btn_sound_off");
        // All three icons are flagged as icon buttons on their ButtonsWlot.
        foreach (var icon in new[] { restart, menu, mute }) icon.GetComponent<ButtonsWlot>().iconButton = true;
        var wide = new Vector3(2.4f, 1f, 0.2f);
        var cont = Kit.Obj("ContinueButton", g);
        // The continue buttons wait below the screen and slide up. TryAgain ends at (0, 0.5),
        // which is screen 640 410; Share ends at (1, -0.9), which is screen 740 270.
        var tryAgain = Button("TryAgain", cont.transform, new Vector3(0f, -6f, 0f), new Vector3(0f, 0.5f, 0f), wide, null);
        var share = Button("Share", cont.transform, new Vector3(1f, -7.4f, 0f), new Vector3(1f, -0.9f, 0f), wide, client);
        var challenge = Button("ChallengeFriends", cont.transform, new Vector3(0f, -8.8f, 0f), new Vector3(0f, -2.3f, 0f), wide, client);
        cont.Add<ContinueButton>(c =>
        {
            // Icon1 is Menu, Icon2 is Restart and Icon3 is Mute, which is not their top-to-bottom
            // order on screen.
            c.Icon1 = menu.GetComponent<ButtonsWlot>(); c.Icon2 = restart.GetComponent<ButtonsWlot>(); c.Icon3 = mute.GetComponent<ButtonsWlot>();
        });
        var extra = Kit.Obj("ExtraBallButton", g);
        // ExtraBall ends at (-1.5, 0), which is screen 490 360; Later ends at (1.5, 0), which is
        // screen 790 360.
        var extraBall = Button("ExtraBall", extra.transform, new Vector3(-1.5f, -6f, 0f), new Vector3(-1.5f, 0f, 0f), wide, null);
        var later = Button("ExtraBallLater", extra.transform, new Vector3(1.5f, -6f, 0f), new Vector3(1.5f, 0f, 0f), wide, null);
        var dialogs = new GameObject[2];
        var yes = new GameObject[2];
        var no = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Dialog L uses the menu art and dialog R the restart art; both slide from y -8 to 0
            // at z 1.
            dialogs[i] = Kit.Shown("YesNoDialog" + "LR"[i], g, new Vector3(0f, -8f, 1f), Vector3.one, i == 0 ? "dialog_menu" : "dialog_restart");
            dialogs[i].Add<ButtonsWlot>(w => { w.start = new Vector3(0f, -8f, 1f); w.end = new Vector3(0f, 0f, 1f); });
            // Yes sits at local (-1.2, -0.5) on a dialog at the centre, which lands it at screen
            // 520 310, and No at 760 310; their local z of -0.5 puts them at world z 0.5, in front
            // of the dialog.
            yes[i] = Kit.Shown("Yes", dialogs[i].transform, new Vector3(-1.2f, -0.5f, -0.5f), Vector3.one, "btn_yes");
            no[i] = Kit.Shown("No", dialogs[i].transform, new Vector3(1.2f, -0.5f, -0.5f), Vector3.one, "btn_no");
            // Yes and No get AnimButtons with no client.
            foreach (var b in new[] { yes[i], no[i] }) { b.Add<BoxCollider>(c => c.size = new Vector3(1.6f, 0.8f, 0.2f)); b.Add<AnimButton>(); }
        }
        gameGui.Add<GameGUI>(gg =>
        {
            gg.GUICamera = guiCam; gg.RestartButton = restart; gg.IAPButton = menu; gg.Mute = mute;
            gg.YesNoDialogL = dialogs[0]; gg.YesNoDialogR = dialogs[1]; gg.YesButtonL = yes[0]; gg.NoButtonL = no[0]; gg.YesButtonR = yes[1]; gg.NoButtonR = no[1];
            gg.TryAgain = tryAgain; gg.ChallengeFriends = challenge; gg.Share = share; gg.ExtraBall = extraBall; gg.ExtraBallLater = later;
        });
        Kit.Obj("Kontrolki", g).Add<Kontrolki>(k => Anim(k.gameObject, "show"));

        var light = Kit.Obj("Light Main", null, 0f, 8f, 0f).Add<Light>();
        // The four clips are added before LightControl because its setup reads them back by name.
        Anim(light.gameObject, "start", "game", "end", "extra_ball");
        var lightCtrl = light.gameObject.Add<LightControl>(l =>
        {
            var a = l.GetComponent<Animation>();
            l.StartAnim = a["start"].clip; l.GameAnim = a["game"].clip; l.EndAnim = a["end"].clip; l.ExtraBallAnim = a["extra_ball"].clip;
        });
        // Light End starts disabled, with intensity 0.
        var lightEnd = Kit.Obj("Light End", null, 0f, 8f, 5f).Add<Light>(l => { l.enabled = false; l.intensity = 0f; });
        var bonus = Kit.Shown("BonusZnaczek", g, new Vector3(-3f, 3.2f, 0f), Vector3.one * 0.6f, "bonus_badge");
        Anim(bonus, "pulse");
        var extraBadge = Kit.Shown("ExtraBallZnaczek", g, new Vector3(5.8f, 2.6f, 0f), Vector3.one * 0.5f, "extra_ball_badge");
        var avatar = Kit.Shown("Avatar", g, new Vector3(-0.6f, 3.2f, 0f), Vector3.one * 0.5f, "avatar");
        Kit.Obj("GameStatus").Add<GameStatus>(s =>
        {
            s.gameObject.Add<AudioSource>(a => a.playOnAwake = false);
            s.LevelID = level;
            // Balls holds 6 icons; each of the four Kreski switchers holds 5, and they sit 0.5
            // apart from x 2.6 to 4.1.
            s.BallsText = Icons("Balls", g, 5f, 3.2f, 6);
            s.HighScoreStamp = Kit.Shown("HighScoreStamp", g, new Vector3(-4f, 2.2f, 0f), Vector3.one, "record_stamp");
            s.PointsText = Text("Points", g, -6f, 3.4f, "0");
            s.HighScoreText = Text("HighScore", g, -6f, 3f, "Best {0}");
            s.ToBeatText = Text("ToBeat", g, 0f, 3.4f, "{1}: {0}");
            s.ToBeatAvatar = avatar.GetComponent<Renderer>();
            s.ToBeatDefaultTexture = Kit.Tex("avatar_default");
            s.BonusZnaczek = bonus;
            s.BonusText = Text("BonusText", bonus.transform, 0f, 0f, "2");
            s.ExtraBallZnaczek = extraBadge;
            s.ExtraBallText = Text("ExtraBallText", extraBadge.transform, 0f, 0f, "1");
            s.ExtraBallShowDialogSfx = Kit.Snd("extra_ball_dialog");
            s.ExtraBallCreatedSfx = Kit.Snd("extra_ball_created");
            s.Buu = buu;
            s.KreskiLeveli = new GUIIconSwitcher[4];
            for (int i = 0; i < 4; i++) s.KreskiLeveli[i] = Icons("Kreski" + i, g, 2.6f + 0.5f * i, 3.3f, 5);
            // The Fader is 12.8 x 7.2, covering the whole 1280 x 720 GUI view, and at z -5 it is
            // nearest the GUI camera at z -10, so it lies over every other GUI item.
            s.Fader = Kit.Shown("Fader", g, new Vector3(0f, 0f, -5f), new Vector3(12.8f, 7.2f, 1f), "fader");
            s.LightCtrl = lightCtrl;
            s.LightMain = light;
            s.LightEnd = lightEnd;
            s.LastBallTexture = Kit.Tex("ball_last");
            s.ExtraBallTexture = Kit.Tex("ball_extra");
            s.ContinueButton = cont;
            s.ExtraBallButton = extra;
        });
        // Three levels are loaded from the "Levels" folder, which are exactly the names
        // RegisterLevels registered.
        Kit.Obj("LevelSpawner").Add<LevelSpawner>(l => { l.LevelsNo = 3; l.LevelsFolder = "Levels"; });
    }
}
