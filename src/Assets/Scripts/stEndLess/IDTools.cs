using UnityEngine;


public class IDTools : MonoBehaviour
{
    #region K Z YMF
    /// <summary>
    /// Opens a URL in the default browser
    /// </summary>
    /// <param name="aWWWAdress">A WWW adress.</param>
    public static void OpenWWW(string aWWWAdress)
    {
        Application.OpenURL(aWWWAdress);
    }
    #endregion
}
