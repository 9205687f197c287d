// Scene 4 "Minicans": the letter-can minigame with its dialogs and music, the objects its scene file holds.
// 3D stage seen by the main camera; the dialogs stand at x = 100 in front of an orthographic GUI camera
// (72 px a unit, screen centre = GUI origin). Dialog boards are on layer 8, their buttons on layer 0.
using UnityEngine;

/// <summary>
/// Builds the scene in code. Build lays out the cameras, lights, stage, cans, HUD and thrower, then
/// calls BuildDialogs for the GUI camera and the dialogs. Each helper below makes one object with
/// its components and returns the piece its callers keep.
/// </summary>
public static class MinicansScene
{
    /// <summary>
    /// The string to hit: CanHitManager gets it, and the HUD gets one letter image for each of its
    /// characters.
    /// </summary>
    public const string Word = "CK3";
    const int DialogLayer = 8;

    /// <summary>
    /// Returns the renderer so callers can hand it on and still reach its object; tex may be null,
    /// as it is for the can body.
    /// </summary>
    static MeshRenderer Image(string name, Transform parent, float x, float y, float z, string tex)
    {
        return Kit.Obj(name, parent, x, y, z).Add<MeshRenderer>(r => r.sharedMaterial = Kit.Mat(tex));
    }
    static TextMesh Text(string name, Transform parent, float x, float y, string text)
    {
        return Kit.Obj(name, parent, x, y, -0.1f).Add<TextMesh>(t => { t.text = text; t.anchor = TextAnchor.MiddleCenter; });
    }
    static BoxCollider Box(GameObject go, float w, float h, float d, bool trigger = false)
    {
        return go.Add<BoxCollider>(b => { b.size = new Vector3(w, h, d); b.isTrigger = trigger; });
    }
    /// <summary>
    /// The texture name comes from the object name, so "Mute" uses "btn_Mute". The returned
    /// collider, 1.2 by 1.2 by default, is what the dialogs list in _Buttons.
    /// </summary>
    static BoxCollider Button(string name, Transform parent, float x, float y, float w = 1.2f, float h = 1.2f)
    {
        var r = Image(name, parent, x, y, -0.1f, "btn_" + name);
        return Box(r.gameObject, w, h, 0.2f);
    }
    /// <summary>
    /// Boards are the only objects this class puts on DialogLayer.
    /// </summary>
    static GameObject Board(string name, Transform parent, float x, float y, float z, float w, float h)
    {
        var go = Kit.Obj(name, parent, x, y, z);
        go.layer = DialogLayer;
        Box(go, w, h, 0.1f);
        return go;
    }
    /// <summary>
    /// Nothing plays by itself. A null clip leaves the default clip unset, as for the game-over
    /// dialog, whose show and hide clips are added under their own names.
    /// </summary>
    static Animation Anim(GameObject go, AnimationClip clip, params AnimationClip[] more)
    {
        return go.Add<Animation>(a =>
        {
            a.playAutomatically = false;
            if (clip != null) a.clip = clip;
            foreach (var c in more) a.AddClip(c, c.name);
        });
    }
    static ButtonsWlot Slot(GameObject go, Vector3 start, Vector3 end)
    {
        return go.Add<ButtonsWlot>(w => { w.start = start; w.end = end; });
    }

    public static void Build()
    {
        var cam = Kit.Obj("Main Camera", null, 0f, 2f, -10f);
        cam.tag = "MainCamera";
        // ~(1 << 8) clears only bit 8, so this camera draws every layer except the boards' layer.
        cam.Add<Camera>(c => c.cullingMask = ~(1 << DialogLayer));
        // All 14 columns get the same new_hiscore texture; the text id is the one the New HiScore
        // image asks for in BuildDialogs.
        var texRow = new LocalizationManager.TextureRow { _TextID = "CK3_NEW_HISCORE", _Columns = new Texture[14] };
        for (int i = 0; i < texRow._Columns.Length; i++) texRow._Columns[i] = Kit.Tex("new_hiscore");
        Localization.Add()._TextureText = new[] { texRow };
        Kit.Obj("GameCenter").Add<TGameCenterWrapper>();
        Kit.Obj("SocialManager").Add<SocialManager>();

        var music = Kit.Obj("Music");
        // The AudioSource is added before the next line reads its clip, so the first song in the
        // list is the one playing on awake.
        music.Add<AudioSource>(a => { a.clip = Kit.Snd("song_1", 12f); a.playOnAwake = true; });
        music.Add<MusicManager>(m => { m._FadeInOutCurve = Kit.Ramp(0f, 1f); m._Songs = new[] { music.GetComponent<AudioSource>().clip, Kit.Snd("song_2", 10f) }; });
        Kit.Sound("Glos Tla", null, 20f).loop = true;

        // Both lights share one spot. The red one starts disabled, LightManager gets both, and
        // SlowMotion gets the stage light with the colour (1, 0.5, 0.2).
        var stageLight = Kit.Obj("Stage Light", null, 0f, 8f, -2f).Add<Light>(l => l.intensity = 1f);
        var overLight = Kit.Obj("GameOver Light", null, 0f, 8f, -2f).Add<Light>(l => { l.intensity = 2f; l.color = Color.red; l.enabled = false; });
        Kit.Obj("SlowMotion").Add<SlowMotion>(s => { (s._MusicSlowMotion = Kit.Sound("SlowMotion Music", null, 12f)).loop = true; s._Light = stageLight; s._LightColor = new Color(1f, 0.5f, 0.2f); });
        Kit.Obj("LightManager").Add<LightManager>(l => { l._StageLight = stageLight; l._GameOverLight = overLight; l._AnimLight = Kit.Ramp(0f, 1f); });

        // The stage: two shelves the cans walk (lower left to right, upper right to left), the back wall, side bumpers, the to-beat glass.
        var shelves = new Shelf[2];
        // For i = 0, Shelf 1 is at y -1 with dir -1, so its left start is (-1, 0.76, 0) and its
        // right start is (1, 0.76, 0); Shelf 2 is at y 0.8 with the signs swapped.
        for (int i = 0; i < 2; i++)
        {
            var s = Kit.Obj("Shelf " + (i + 1), null, 0f, i == 0 ? -1f : 0.8f, 6f);
            s.tag = "shelf";
            Box(s, 40f, 0.3f, 1.5f);
            float dir = i == 0 ? -1f : 1f;
            shelves[i] = s.Add<Shelf>(sh =>
            {
                sh._LeftStartPos = new Vector3(dir, 0.76f, 0f); sh._RightStartPos = new Vector3(-dir, 0.76f, 0f);
                sh._MinDistance = 5f; sh._MinMaxVelocity = new Vector2(2.5f, 3.5f);
            });
        }
        var wall = Kit.Obj("Wall", null, 0f, 2f, 10.5f); wall.tag = "wall"; Box(wall, 60f, 40f, 1f);
        // Bumpers stand at x -17 and 17, each with its own bumper sound that does not play on
        // awake.
        for (int i = 0; i < 2; i++)
        {
            var b = Kit.Obj(i == 0 ? "Bumper L" : "Bumper R", null, i == 0 ? -17f : 17f, 2f, 0f);
            Box(b, 1f, 30f, 10f);
            b.Add<AudioSource>(a => { a.clip = Kit.Snd("bumper", 0.3f); a.playOnAwake = false; });
            b.Add<ColliderBox>(); b.Add<SfxAfterHit>();
        }
        var glass = Image("ToBeat Glass", null, 7f, 1f, 9f, "glass");
        // The glass's collider is created inside the setup and stored in _Collider.
        glass.gameObject.Add<ToBeatBrokenGlass>(g => { g._Renderer = glass; g._SfxBrokenGlass = Kit.Sound("Glass Sfx", glass.transform, 1f); g._TextureBrokenGlass = Kit.Tex("glass_broken"); g._Collider = Box(glass.gameObject, 3f, 2f, 0.2f); });

        var timeCan = Kit.Obj("TimeCan", null, -6f, 0.9f, 3f);
        var tcRoot = Image("TimeCan Body", timeCan.transform, 0f, 0f, 0f, "time_can").transform;
        // Kinematic and without gravity, so physics does not move it; its only clip is the
        // 6-second TimeCanFly.
        timeCan.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
        Anim(timeCan, Kit.Clip("TimeCanFly", 6f, "EvEndAnimation"));
        timeCan.Add<TimeCan>(t =>
        {
            t._Collider = Box(timeCan, 0.8f, 1.2f, 0.8f); t._Root = tcRoot; t._Trail = timeCan.Add<TrailRenderer>();
            t._AudioSource = Kit.Sound("TimeCan Sfx", timeCan.transform, 1f); t._ClipActive = Kit.Snd("time_can_active", 1f); t._ClipHitByBall = Kit.Snd("time_can_hit", 0.5f);
            t._ExtraSeconds = 5; t._HitForceFactor = 6f; t._HitRotationFactor = 5f;
        });

        // The shadow and the flag are built once and shared by both can kinds; the flag gets its
        // two empty texts before Host.MakeAsset is called on it.
        var shadow = Host.MakeAsset(Kit.Obj("CanShadow"));
        shadow.Add<MeshRenderer>(r => r.sharedMaterial = Kit.Mat(null));
        var flag = Kit.Obj("FlagAfterHit");
        flag.Add<Rigidbody>(r => r.mass = 0.2f); Box(flag, 0.6f, 0.4f, 0.05f);
        flag.Add<MeshRenderer>(r => r.sharedMaterial = Kit.Mat(null)); flag.Add<DestroyOnInvisible>();
        Text("Left", flag.transform, -0.2f, 0f, ""); Text("Right", flag.transform, 0.2f, 0f, "");
        Host.MakeAsset(flag);
        // The instant-kill can stays a scene object, while the default can goes through
        // Host.MakeAsset and becomes CanHitManager's prefab.
        var kill = Can("InstantKillCan", null, shadow, flag, true);
        var canManager = Kit.Obj("CanHitManager").Add<CanHitManager>(m =>
        {
            m._DefaultCanPrefab = Host.MakeAsset(Can("CharCan", null, shadow, flag, false).gameObject);
            m._AllShelfs = shelves; m._StringToHit = Word; m._Chars = new GameObject("Chars");
            m._TimeCan = timeCan.GetComponent<TimeCan>(); m._MinMaxTimeSpawnTimeCan = new Vector2(8f, 12f);
            m._InstantKillCan = (InstantKillCan)kill; m._MinMaxTimeSpawnInstantKill = new Vector2(25f, 35f);
        });

        // The word on the HUD, points, effects, sounds.
        var gui = Kit.Obj("GUI", null, 100f, 0f, 0f).transform;
        var strGo = Kit.Obj("StringManager", gui);
        Anim(strGo, Kit.Clip("StartGame", 2f, "EvEndAnimation"));
        var chars = new StringManager.StringData[Word.Length];
        // Letters sit at x = i - 1, so C, K and 3 go to -1, 0 and 1 with the textures char_C_on,
        // char_K_on and char_3_on; the cans icon at 2.2 follows the last one.
        for (int i = 0; i < Word.Length; i++)
            chars[i] = new StringManager.StringData { _StrChar = Word.Substring(i, 1), _GOCharOn = Image("Char " + Word[i], strGo.transform, i - 1f, 3.1f, 0f, "char_" + Word[i] + "_on").gameObject };
        var strMan = strGo.Add<StringManager>(s => { s._AnimStartGame = strGo.GetComponent<Animation>(); s._Cans = Image("Cans Icon", strGo.transform, 2.2f, 3.1f, 0f, "cans_icon").gameObject; s._StringData = chars; });

        // Only the correct-can effect is an asset; the other three are scene objects that start
        // without playing or emitting.
        var fxHitCan = Host.MakeAsset(Kit.Obj("FxHitCan"));
        fxHitCan.Add<ParticleSystem>(p => p.playOnAwake = false);
        Kit.Obj("FxManager").Add<FxManager>(f =>
        {
            f._FxStringCompleted = Kit.Obj("FxStringCompleted"); f._FxStringCompleted.Add<ParticleSystem>(p => p.playOnAwake = false);
            f._FxHitCorrectCan = fxHitCan;
            f._FxHitInstantKill = Kit.Obj("FxHitInstantKill"); f._FxHitInstantKill.Add<ParticleEmitter>(p => p.emit = false);
            f._FxHitTimeCan = Kit.Obj("FxHitTimeCan"); f._FxHitTimeCan.Add<ParticleEmitter>(p => p.emit = false);
            f._StringManager = strMan;
        });
        var sfx = Kit.Obj("SfxManager").transform;
        sfx.gameObject.Add<SfxManager>(s =>
        {
            s._SfxHitWrongCan = Kit.Sound("Sfx Wrong", sfx, 0.5f); s._SfxHitCorrectCan = Kit.Sound("Sfx Correct", sfx, 0.5f); s._CharLightOnPichAnimation = Kit.Ramp(1f, 1.5f);
            (s._SfxNakrecanie = Kit.Sound("Sfx Nakrecanie", sfx, 3f)).loop = true; s._SfxGameOver = Kit.Sound("Sfx GameOver", sfx, 2f); s._SfxStringCompleted = Kit.Sound("Sfx Word", sfx, 1f);
        });
        var popup = Host.MakeAsset(Kit.Obj("PointsPopUpText"));
        popup.Add<TextMesh>(); Anim(popup, Kit.Clip("PointsUp", 1f));
        Kit.Obj("PointsPopUp").Add<PointsPopUpManager>(p => p._PointsPrefab = popup);

        // The alias text is a format string with two slots; the avatar's starting texture is also
        // stored as its default.
        var toBeatPanel = Kit.Obj("ToBeat Panel", gui, -6f, -3.6f, 0f);
        var avatar = Image("Avatar", toBeatPanel.transform, -1f, 0f, 0f, "avatar_default");
        Kit.Obj("ToBeat").Add<ToBeatManager>(t =>
        {
            t._AvatarDefaultTexture = Kit.Tex("avatar_default"); t._AvatarToBeat = avatar; t._AliasToBeat = Text("Alias", toBeatPanel.transform, 1f, 0f, "{0}: {1}");
            t._AvatarSwitch = Anim(avatar.gameObject, Kit.Clip("AvatarSwitch", 0.5f)); t._ScaleInOut = toBeatPanel.Add<DialogScaleInOut>();
        });

        // The thrower: a swipe from the bottom fifth of the screen throws the ball that lies on the table.
        var ball = Host.MakeAsset(Kit.Obj("Ball"));
        ball.tag = "ball";
        ball.Add<SphereCollider>(c => c.radius = 0.3f); ball.Add<Rigidbody>(r => r.mass = 5f);
        ball.Add<MeshRenderer>(r => r.sharedMaterial = Kit.Mat("ball")); ball.Add<AudioSource>(a => { a.clip = Kit.Snd("ball_hit", 0.3f); a.playOnAwake = false; });
        ball.Add<Ball>(); ball.Add<DestroyOnInvisible>();
        var tableBall = Image("Table Ball", null, 0f, -1.3f, -4.5f, "ball").gameObject;
        tableBall.Add<SphereCollider>(c => c.radius = 0.3f); tableBall.Add<Rigidbody>(r => r.isKinematic = true);
        var swipe = Kit.Obj("Swipe", null, 0f, -0.8f, -4f);
        // A trigger, so it reports contacts without physically blocking anything.
        Box(swipe, 30f, 2f, 0.2f, true);
        swipe.Add<SwipeControlMiniGame>(s =>
        {
            // Both ends are 3.5, so between 0 and 200 the converter returns 3.5.
            s.Converter = AnimationCurve.Linear(0f, 3.5f, 200f, 3.5f); s.Bullet = ball;
            s.KulkaNaBlacie = tableBall.Add<PilkaNaBlacieMiniGame>(p => p.Cien = Image("Table Ball Shadow", null, 0f, -1.6f, -4.5f, null).gameObject);
        });

        BuildDialogs(gui);
    }

    static CharCan Can(string name, Transform parent, GameObject shadow, GameObject flagAfterHit, bool instantKill)
    {
        // A can has two children: Collider, a box matching the body's 0.8 by 1.2 by 0.8 scale that
        // carries the scare areas and the legs, and Root, which holds the body and the flag.
        var go = Kit.Obj(name, parent);
        go.Add<Rigidbody>(); go.Add<AudioSource>(a => a.playOnAwake = false);
        var col = Kit.Obj("Collider", go.transform);
        Box(col, 0.8f, 1.2f, 0.8f);
        var root = Kit.Obj("Root", go.transform).transform;
        var body = Image("Body", root, 0f, 0f, 0f, null);
        body.transform.localScale = new Vector3(0.8f, 1.2f, 0.8f);
        var flagGo = Kit.Obj("Flag", root, 0f, 0.85f, 0f);
        var areas = new ScareArea[2];
        for (int i = 0; i < 2; i++)
        {
            // i = 0 gives the front area at x -1.1, and i = 1 the back one at 1.1.
            var a = Kit.Obj(i == 0 ? "Scare Front" : "Scare Back", col.transform, i == 0 ? -1.1f : 1.1f, 0f, 0f);
            a.Add<SphereCollider>(c => { c.radius = 0.5f; c.isTrigger = true; });
            areas[i] = a.Add<ScareArea>(s => s._MinVelocityToScare = 1500f);
        }
        // The legs are a thin trigger at the bottom face of the 1.2-unit box.
        var legs = Kit.Obj("Legs", col.transform, 0f, -0.6f, 0f);
        Box(legs, 0.6f, 0.1f, 0.6f, true); legs.Add<CharCanLegs>();
        // One setup serves both can kinds. Only the body materials differ: one skull material for
        // the instant-kill can, three colours for the rest.
        System.Action<CharCan> set = c =>
        {
            c._Flag = flagGo; c._FlagAfterHit = flagAfterHit; c._Shadow = shadow; c._CanCollider = col.transform; c._Root = root;
            c._Object = body.gameObject.Add<CharCanObject>(); c._LeftText = Text("Left", flagGo.transform, -0.2f, 0f, "");
            c._RightText = Text("Right", flagGo.transform, 0.2f, 0f, ""); c._ScareAreaFront = areas[0]; c._ScareAreaBack = areas[1];
            c._CanHitByBall = Kit.Sound("Can Hit", go.transform, 0.3f); c._HitClips = new[] { Kit.Snd("can_hit_1", 0.4f), Kit.Snd("can_hit_2", 0.4f) };
            c._SlowMotionHitClips = new[] { Kit.Snd("can_hit_slow", 0.8f) }; c._BodyRenderer = body;
            c._BodyMaterials = instantKill ? new[] { Kit.Mat("can_skull") } : new[] { Kit.Mat("can_red"), Kit.Mat("can_blue"), Kit.Mat("can_green") };
            c._MinBallVelocityToHit = 25f;
        };
        // Passing one Action<CharCan> to either Add and returning through one CharCan result needs
        // InstantKillCan to be a CharCan, which is also why the cast in Build holds.
        return instantKill ? go.Add<InstantKillCan>(set) : go.Add<CharCan>(set);
    }

    static void BuildDialogs(Transform gui)
    {
        // Size 5 shows 10 units of height, 720 pixels at 72 a unit. Depth 1 with a depth-only
        // clear draws it over the main camera's picture.
        var guiCam = Kit.Obj("GUI Camera", gui, 0f, 0f, -10f).Add<Camera>(c => { c.orthographic = true; c.orthographicSize = 5f; c.depth = 1f; c.clearFlags = CameraClearFlags.Depth; });

        // The stage panel along the top: back, mute, restart, the CK3 teaser button, points, multiplier, time, best.
        var stage = Board("StagePanel", gui, 0f, 4.3f, 0f, 17.8f, 1.4f);
        var st = stage.transform;
        var mute = Button("Mute", st, -6.4f, 0f);
        var zajawka = Button("ZajawkaButton", st, 8f, 0f);
        var badge = Image("Multiplier Badge", st, 0.5f, 0f, 0f, "multiplier_badge");
        // Built before the stage panel so that their objects can be handed to it.
        var confirmL = Confirm("Are You SureL", gui, "Leave the round?");
        var confirmR = Confirm("Are You SureR", gui, "Start the round again?");
        var hiScore = Image("New HiScore", st, 4f, -0.4f, 0f, "new_hiscore");
        hiScore.gameObject.Add<LocalizationTexture>(l => l._TextID = "CK3_NEW_HISCORE");
        var stagePanel = stage.Add<DialogStagePanel>(p =>
        {
            p._Buttons = new Collider[] { Button("IAP", st, -8f, 0f), Button("Restart", st, -4.8f, 0f), zajawka, mute };
            p._DialogInOut = stage.Add<DialogBounceScaleInOut>(d => { d._HideOnAwake = false; d._BounceAnim = Kit.Ramp(0f, 1f); });
            p._DialogConfirmLeft = confirmL.gameObject; p._DialogConfirmRight = confirmR.gameObject;
            p._IconMute = mute.GetComponent<MeshRenderer>(); p._TextureSoundOn = Kit.Tex("sound_on"); p._TextureSoundOff = Kit.Tex("sound_off");
            p._Points = Text("Points", st, -2.5f, 0f, "0"); p._Time = Text("Time", st, 2.5f, 0f, "01:00"); p._MyBest = Text("MyBest", st, 5.5f, 0f, "0");
            p._Multiplier = Text("Multiplier", badge.transform, 0f, 0f, "1");
            p._AnimBounceMultiplie = Anim(badge.gameObject, Kit.Clip("MultiplierBounce", 0.5f));
            p._MultiplierInOut = badge.gameObject.Add<DialogBounceFadeInOut>(d => d._Renderers = new Renderer[] { badge });
            p._NewHiScore = hiScore.gameObject;
            // The teaser button moves between x 10 and 8, the second being its own position; z
            // -0.1 is the depth Button gives it.
            p._BtnZajawkaMove = zajawka.gameObject.Add<DialogLocalMoveFromTo>(d => { d._HideOnAwake = false; d._PositionFrom = new Vector3(10f, 0f, -0.1f); d._PositionTo = new Vector3(8f, 0f, -0.1f); d._Anim = Kit.Ramp(0f, 1f); });
            p._SfxBtnClick = Kit.Sound("Sfx Click", st, 0.2f); p._SfxTickTak = Kit.Sound("Sfx TickTak", st, 0.5f); p._PichTickTak = Kit.Ramp(1f, 2f);
            (p._SfxNakrecanie = Kit.Sound("Sfx Wind-up", st, 3f)).loop = true;
        });

        // Game over: slides its buttons in from the right.
        var over = Board("GameOver", gui, 5f, 0f, -1f, 5f, 6f);
        var panel = Kit.Obj("GameOver Panel", over.transform);
        // The panel's slot runs from (8, 0, 0) to zero, so it comes in from the right. The buttons
        // get equal start and end, so they keep their place within the panel.
        Slot(panel, new Vector3(8f, 0f, 0f), Vector3.zero);
        Text("GameOver Title", panel.transform, 0f, 2.2f, "GAME OVER");
        var cont = Button("Continue", panel.transform, 0f, 0.5f, 3f, 1f);
        var challenge = Button("GC_Challenge", panel.transform, 0f, -0.9f, 3f, 1f);
        var share = Button("Share", panel.transform, 1f, -2.3f, 3f, 1f);
        foreach (var b in new[] { cont, challenge, share }) Slot(b.gameObject, b.transform.localPosition, b.transform.localPosition);
        over.Add<DialogGameOver>(d => { d._Buttons = new Collider[] { cont, challenge, share }; d._DialogGameOver = panel; d._BtnContinue = cont.gameObject; d._BtnChallenge = challenge.gameObject; d._BtnShare = share.gameObject; });
        // The clips are set before Anim is called in the same setup, since Anim reads them; the
        // result goes to the dialog added a line above.
        over.GetComponent<DialogGameOver>()._DialogInOut = over.Add<DialogAnimatedInOut>(a =>
        {
            a._ClipShow = Kit.Clip("GameOverShow", 0.5f, "AnimEndShowing"); a._ClipHide = Kit.Clip("GameOverHide", 0.5f, "AnimEndHiding");
            a._Animation = Anim(over, null, a._ClipShow, a._ClipHide);
        });

        // The CK3 teaser: a picture slider, the store and learn-more buttons, back to the menu.
        var promo = Board("CK3Zajawka", gui, -3f, 0f, 0f, 9f, 6f);
        var pt = promo.transform;
        var images = Kit.Obj("Slider Images", pt, 0f, 0.5f, -0.05f);
        var pages = new Transform[3];
        // The three pages share one spot; their 8-unit width matches the slider area's 8-unit box.
        for (int i = 0; i < 3; i++) pages[i] = Image("CK3 Page " + (i + 1), images.transform, 0f, 0f, 0f, "ck3_page" + (i + 1)).transform;
        var slider = images.Add<ImageSliderComponent>(s => { s._Images = pages; s._ImageWidth = 8f; s._Animation = Kit.Ramp(0f, 1f); s._SfxPageSlide = Kit.Sound("Sfx Page", images.transform, 0.2f); });
        var sliderArea = Kit.Obj("Slider", pt, 0f, 0.5f, -0.2f);
        promo.Add<DialogGamePromoCK3>(d =>
        {
            // The third entry is the slider area's box, listed along with the buttons.
            d._Buttons = new Collider[] { Button("PromoCK3", pt, -3f, -2.2f, 2.5f, 1f), Button("LearnMore", pt, 0f, -2.2f, 2.5f, 1f), Box(sliderArea, 8f, 4f, 0.1f), Button("Back", pt, 3f, -2.2f, 2.5f, 1f) };
            string url = Kit.DataUrl("ck3.html");
            d._URLGameIsOut = d._URLGameIsOutAndroid = d._URLMoreInfoAboutGame = url;
            d._ImageSlider = slider;
        });
        promo.GetComponent<DialogGamePromoCK3>()._DialogInOut = promo.Add<DialogMoveFromTo>(m => { m._PositionFrom = new Vector3(97f, -10f, 0f); m._PositionTo = new Vector3(97f, 0f, 0f); m._Anim = Kit.Ramp(0f, 1f); });

        // At z -5 it sits in front of every board, scaled 18 by 10 to cover the camera's 10-unit
        // height.
        var fade = Image("Fade", gui, 0f, 0f, -5f, "fade");
        fade.transform.localScale = new Vector3(18f, 10f, 1f);
        var fadeInOut = fade.gameObject.Add<DialogFadeInOut>(f => { f._Renderers = new Renderer[] { fade }; f._Animation = Kit.Ramp(0f, 1f); f._HideOnAwake = false; });
        Kit.Obj("FadeMiniGame").Add<FadeMiniGame>(f => f._FadeInOut = fadeInOut);

        var dm = Kit.Obj("DialogManager").Add<DialogManager>(d =>
        {
            d._Camera = guiCam; d._DialogLayer = DialogLayer;
            // The five dialogs; DialogManager also gets the GUI camera and the board layer.
            d._Dialogs = new TDialog[] { stagePanel, over.GetComponent<TDialog>(), confirmL, confirmR, promo.GetComponent<TDialog>() };
        });
        Kit.Obj("GameInput").Add<GameInput>(g => g._DialogManager = dm);
    }

    static DialogConfirm Confirm(string name, Transform gui, string text)
    {
        // Starts at y 12, above the view's top at 5, and its slot runs down to y 0 at z -2. Yes
        // and No sit at x -2 and 2.
        var go = Board(name, gui, 0f, 12f, -2f, 8f, 4f);
        Slot(go, new Vector3(0f, 12f, -2f), new Vector3(0f, 0f, -2f));
        return go.Add<DialogConfirm>(c =>
        {
            c._Text = Text("Text", go.transform, 0f, 1f, text);
            c._Buttons = new Collider[] { Button("Yes", go.transform, -2f, -1f, 2.5f, 1f), Button("No", go.transform, 2f, -1f, 2.5f, 1f) };
        });
    }
}
