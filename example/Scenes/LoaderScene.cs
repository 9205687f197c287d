// Scene 0 "Loader": the objects the Loader scene file holds. The ads configs are files in the data folder
// (ads_ck_android.json, rewarded_ads_android.json); the push server is $CK_PUSH_URL (a local server) or none.
using UnityEngine;

public static class LoaderScene
{
    /// <summary>
    /// The value is read once, when the class is first used; if the variable is unset it is an
    /// empty string.
    /// </summary>
    public static string PushUrl = System.Environment.GetEnvironmentVariable("CK_PUSH_URL") ?? "";

    public static void Build()
    {
        Kit.Obj("Loader").Add<Loader>();
        Kit.Obj("PushNotifications").Add<PushNotifications>(p => p.URL = PushUrl);
        Kit.Obj("IDAdsManager").Add<IDAdsManager>(a => a.adsProvidersURL = Kit.DataUrl("ads_ck_android.json"));
        Kit.Obj("IDRewardedAdsManager").Add<IDRewardedAdsManager>(r =>
        {
            r._AdsConfigURL_Android = Kit.DataUrl("rewarded_ads_android.json");
            // There is one rewarded location, "RewardedAd", with a single Android adapter at
            // priority 1; the iPhone and iPad lists are empty arrays rather than null.
            r._AdsLocations = new[]
            {
                new IDRewardedAdsManager.AdsLocation
                {
                    _LocationName = "RewardedAd",
                    _AdaptersAndroid = new[] { new IDRewardedAdsManager.AdsNode { _Adapter = IDRewardedAdsManager.eAdsAdapterType.UnityAds, _AdID = "rewardedVideo", _Priority = 1f } },
                    _AdaptersIPhone = new IDRewardedAdsManager.AdsNode[0], _AdaptersIPad = new IDRewardedAdsManager.AdsNode[0],
                },
            };
        });
        Kit.Obj("IDGoogleIABEventListener").Add<IDGoogleIABEventListener>();
        var gc = Kit.Obj("TGameCenterWrapper");
        gc.Add<TGameCenterWrapper>();
        // DontDestroy is added to the same object as TGameCenterWrapper.
        gc.Add<DontDestroy>();
        Kit.Obj("ReklamyManaga").Add<ReklamyManaga>();
        Kit.Obj("IDToolkit").Add<IDToolkit>();
        Localization.Add();

        // Depth 10 draws the splash above any camera with a lower depth.
        var cam = Kit.Obj("Splash Camera").Add<Camera>(c => { c.orthographic = true; c.depth = 10f; });
        // At (0.5, 0.5) the GUITexture is centred, and its colour starts as black.
        var image = Kit.Obj("Splash Image", null, 0.5f, 0.5f).Add<GUITexture>(g => { g.texture = Kit.Tex("splash"); g.color = Color.black; });
        Kit.Obj("Splash").Add<SplashTexture>(s =>
        {
            s.texture = image.transform;
            s.splashCamera = cam;
            s.size = Vector2.one;
            // Both fades ramp from 0 to 1 at speed 2.
            s.fadeInAnim = Kit.Ramp(0f, 1f); s.fadeInSpeed = 2f;
            s.fadeOutAnim = Kit.Ramp(0f, 1f); s.fadeOutSpeed = 2f;
            s.fade = true;
        });
    }
}
