using System;
using Prime31;
using UnityEngine;

/// <summary>
///     Class for handle friend special actions
/// </summary>
public class SocialManager : TSingleton<SocialManager>
{
    public static Action EventScreenshotSent;

    // link
    public string facebookLink;
    public string facebookAndroidLink;
    public string facebookLinkToImage;

    public string twitterAppLink;
    public string twitterAndroidAppLink;

    // stores info about last screen
    private byte[] imageData;

    // stores path of last image
    private string pathToScreenshot;

    public void LaunchShare(string strMessage)
    {
        Util.ShareScreenshot("CK1_HiScore.jpg", string.Empty, string.Empty, string.Empty, strMessage, string.Empty, null, null);
        EtceteraAndroid.hideProgressDialog();
    }
}
