// Scene 0 "Loader": the objects the Loader scene file holds.
using UnityEngine;

public static class LoaderScene
{
    public static void Build()
    {
        Kit.Obj("Loader").Add<Loader>();
        Kit.Obj("PushNotifications").Add<PushNotifications>();

        var cam = Kit.Obj("Splash Camera").Add<Camera>(c => { c.orthographic = true; c.depth = 10f; });
        var image = Kit.Obj("Splash Image", null, 0.5f, 0.5f).Add<GUITexture>(g => { g.texture = Kit.Tex("splash"); g.color = Color.black; });
        Kit.Obj("Splash").Add<SplashTexture>(s =>
        {
            s.texture = image.transform;
            s.splashCamera = cam;
            s.size = Vector2.one;
            s.fadeInAnim = Kit.Ramp(0f, 1f); s.fadeInSpeed = 2f;
            s.fadeOutAnim = Kit.Ramp(0f, 1f); s.fadeOutSpeed = 2f;
            s.fade = true;
        });
    }
}
