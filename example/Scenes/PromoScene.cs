// Scene "Promo": the sequel's promo. A swipe up from the counter throws a ball at the promo item on the shelf; a knocked
// off item makes room for the next one, the last one opens the store. Buy (top right) and Skip (top left) fade back to the Menu.
using UnityEngine;

/// <summary>
/// Builds the promo scene in code: a 3D counter and shelf seen by the main camera, and a GUI at x =
/// 100 seen only by an orthographic camera that draws layer 8.
/// </summary>
public static class PromoScene
{
    const int GuiLayer = 8;

    /// <summary>
    /// Adds one clip under its own name, and nothing plays by itself.
    /// </summary>
    static Animation Anim(GameObject go, string clip, float length, string evt)
    {
        return go.Add<Animation>(a => { a.playAutomatically = false; a.AddClip(Kit.Clip(clip, length, evt), clip); });
    }
    /// <summary>
    /// Each promo item is a 1.2 by 1.6 by 0.4 box of mass 40, eight times the counter ball's 5;
    /// only an item built with buy true gets GoToBuyGame set.
    /// </summary>
    static GameObject Item(string name, string tex, bool buy)
    {
        var go = Kit.Shown(name, null, Vector3.zero, new Vector3(1.2f, 1.6f, 0.4f), tex);
        go.Add<BoxCollider>();
        go.Add<Rigidbody>(r => r.mass = 40f);
        go.Add<AudioSource>(a => { a.playOnAwake = false; a.clip = Kit.Snd("can_knock"); });
        go.Add<PromoItem>(p => { p.CenterOfMass = 0.6f; p.GoToBuyGame = buy; });
        return Host.MakeAsset(go);
    }

    public static void Build()
    {
        var cam = Kit.Obj("Main Camera", null, 0f, 1.5f, -8f);
        cam.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
        // Setting tag on the Camera component tags its object; the mask leaves out only layer 8.
        cam.Add<Camera>(c => c.cullingMask = ~(1 << GuiLayer)).tag = "MainCamera";

        var sounds = Kit.Obj("Sounds").Add<Sounds>();
        sounds.click_in = Kit.Sound("click_in", sounds.transform);
        sounds.click_out = Kit.Sound("click_out", sounds.transform);
        sounds.wall_wood_hit = Kit.Sound("wall_wood_hit", sounds.transform);

        Kit.Obj("Blat", null, 0f, -0.05f, -5.5f).Add<BoxCollider>(b => b.size = new Vector3(12f, 0.1f, 1.5f));
        Kit.Shown("Polka", null, new Vector3(0f, 1f, 6f), new Vector3(4f, 0.2f, 1f), "shelf").Add<BoxCollider>().gameObject.tag = "edge";

        var cien = Kit.Shown("Cien", null, new Vector3(0f, 0.001f, -5.5f), new Vector3(0.25f, 0.001f, 0.25f), "ball_shadow");
        // The ball and its shadow lie on the counter at z -5.5, the same depth as the counter's
        // collider and the swipe trigger.
        var kulka = Kit.Shown("Kulka", null, new Vector3(0f, 0.1f, -5.5f), Vector3.one * 0.2f, "ball");
        kulka.Add<SphereCollider>();
        kulka.Add<Rigidbody>(r => { r.mass = 5f; r.drag = 2f; r.angularDrag = 2f; });
        var naBlacie = kulka.Add<PilkaNaBlacie>(p => { p.Cien = cien; p._Mesh = kulka; });

        // The thrown ball waits 50 units below the scene, switched off along with its children,
        // and is handed to the swipe control.
        var bullet = Kit.Shown("Pilka", null, new Vector3(0f, -50f, 0f), Vector3.one * 0.25f, "ball");
        bullet.tag = "ball";
        bullet.Add<SphereCollider>();
        bullet.Add<Rigidbody>();
        bullet.Add<DestroyOnInvisible>();
        bullet.SetActiveRecursively(false);

        var gui = Kit.Obj("GUI", null, 100f, 0f, 0f);
        gui.layer = GuiLayer;
        var guiCam = Kit.Obj("GUI Camera", gui.transform, 0f, 0f, -10f).Add<Camera>(c =>
        {
            // Size 3.6 gives a view 7.2 units tall, the height of the 12.8 by 7.2 fader.
            c.orthographic = true; c.orthographicSize = 3.6f; c.depth = 1f; c.clearFlags = CameraClearFlags.Depth; c.cullingMask = 1 << GuiLayer;
        });

        // The tutorial arrow is built at the GUI's x = 100 on layer 8, then made an asset and
        // handed to the swipe control with the GUI as its parent.
        var tutorial = Kit.Obj("Tutorial", null, 100f, -2.6f, 0f);
        tutorial.layer = GuiLayer;
        var head = Kit.Shown("Arrow Head", tutorial.transform, new Vector3(0f, 2.5f, 0f), Vector3.one * 0.5f, "arrow_head");
        tutorial.Add<TutorialArrow>(t => { t.ArrowHead = head; t.Line = tutorial.Add<LineRenderer>(); });
        tutorial.Add<MrSelfdestruct>(m => m.KillDelay = 2f);
        Host.MakeAsset(tutorial);

        Kit.Obj("Armata", null, 0f, 0.5f, -5.5f).Add<SwipeControlPromo>(s =>
        {
            s.gameObject.Add<BoxCollider>(b => { b.isTrigger = true; b.center = new Vector3(0f, -0.5f, 0f); b.size = new Vector3(12f, 0.02f, 1.4f); });
            s.KulkaNaBlacie = naBlacie;
            s.Bullet = bullet;
            // The converter falls from 17 at 16 to 3 at 50, about 0.41 per unit, so an input of 33
            // gives 17 - 17 × 14/34 = 10.
            s.Converter = AnimationCurve.Linear(16f, 17f, 50f, 3f);
            s.TutorialPrefab = tutorial;
            s.TutorialParent = gui;
        });

        var kontrolki = Kit.Obj("Kontrolki", gui.transform);
        kontrolki.layer = GuiLayer;
        // The controls hold a 0.3-second hide clip, the buttons get 0.2-second clips named for
        // each button, and every AnimsManager points back at the controls.
        Anim(kontrolki, "hide", 0.3f, "Anim2End");
        kontrolki.Add<AnimsManager>(m => m.Kontrolki = kontrolki);
        var buy = Kit.Shown("Buy", kontrolki.transform, new Vector3(4.5f, 2.8f, 0f), new Vector3(2.4f, 0.9f, 0.2f), "btn_buy_ck2");
        var skip = Kit.Shown("Skip", kontrolki.transform, new Vector3(-4.5f, 2.8f, 0f), new Vector3(2.4f, 0.9f, 0.2f), "btn_skip");
        foreach (var b in new[] { buy, skip })
        {
            b.Add<BoxCollider>();
            Anim(b, b == buy ? "make_small_buy" : "make_small_skip", 0.2f, "Anim1End");
            b.Add<AnimsManager>(m => m.Kontrolki = kontrolki);
        }
        var fader = Kit.Shown("Fader", gui.transform, new Vector3(0f, 0f, -5f), new Vector3(12.8f, 7.2f, 1f), "fader");

        Kit.Obj("Promo Spawner", null, 0f, 2.2f, 6f).Add<PromoSpawner>(p =>
        {
            p.GUICamera = guiCam;
            p.BuyButton = buy;
            p.ExitButton = skip;
            p.Fader = fader;
            // The logo comes first and has buy false; the second item is the one with GoToBuyGame
            // set.
            p.PromoItems = new[] { Item("Promo CK2 Logo", "promo_ck2_logo", false), Item("Promo CK2 Buy", "promo_ck2_buy", true) };
        });
    }
}
