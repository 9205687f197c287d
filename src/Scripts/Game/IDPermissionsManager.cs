using UnityEngine;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Manager available only on Android platform. It contains native methods for requesting runtime permissions which are required with Android 6.0 Marshmallow
/// </summary>
public class IDPermissionsManager : AbstractManager
{
    public static event System.Action<string, bool> EventPermissionChanged;

    #region Permissions definitions
    public const string PERM_WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
    public const string PERM_READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";
    public const string PERM_GET_ACCOUNTS = "android.permission.GET_ACCOUNTS";
    #endregion

    public const int PERM_REQUEST_CODE = 124370;

    private static Dictionary<string, bool> m_vPermissionsDict = new Dictionary<string, bool>();
    private static List<string> m_vPermissionsWarned = new List<string>();

    public static string m_strAlertPermission = null;

    static IDPermissionsManager()
    {
        AbstractManager.initialize(typeof(IDPermissionsManager));
           
        CheckPermissions();

        string strJSON;

        if (PlayerPrefs.HasKey("PermissionsWarned"))
        {
            strJSON = PlayerPrefs.GetString("PermissionsWarned");
            m_vPermissionsWarned = Json.decode<List<string>>(strJSON);
        }
    }    
    
    /// <summary>
    /// Determines whether the app is permitted to display the requested permission dialog (or already shows the native request permission dialog).
    /// </summary>
    /// <returns><c>true</c> if this instance is permission dialog blocked the specified strPermission; otherwise, <c>false</c>.</returns>
    /// <param name="strPermission">String permission.</param>
    public static bool IsPermissionDialogBlocked(string strPermission)
    {
        return m_vPermissionsWarned.Contains(strPermission) && !EtceteraAndroid.shouldShowRequestPermissionRationale(strPermission);
    }

    /// <summary>
    /// Determines whether the permission was warned.
    /// </summary>
    /// <returns><c>true</c> if sthe permission was warned; otherwise, <c>false</c>.</returns>
    /// <param name="strPermission">String permission.</param>
    public static bool IsPermissionWarned(string strPermission)
    {
        return m_vPermissionsWarned.Contains(strPermission);
    }

    public static void PermissionWarned(string strPermission)
    {
        if (!m_vPermissionsWarned.Contains(strPermission))
        {
            m_vPermissionsWarned.Add(strPermission);
            string strJSON = m_vPermissionsWarned.toJson();
            PlayerPrefs.SetString("PermissionsWarned", strJSON);
        }
    }

    /// <summary>
    /// Use this method inside Start method to make sure initialization is completed.
    /// </summary>
    public static void Init()
    {
        //do nothing since initialization is done within static constructor which's supposed to be called before any other non-static method
    }
        
    /// <summary>
    /// Requests the permission.
    /// </summary>
    /// <param name="strPermission">String permission.</param>
    /// <param name="strTitle">Dialog title.</param>
    /// <param name="strDescription">Dialog description.</param>
    /// <param name="bWarn">If set to <c>true</c> warn.</param>
    public static void RequestPermission(string strPermission, string strTitle, string strDescription, bool bWarn = false)
    {
        if (m_vPermissionsDict.ContainsKey(strPermission))
        {            
            if (EtceteraAndroid.shouldShowRequestPermissionRationale(strPermission))
            {
                PermissionWarned(strPermission);
                //previously denied: inform user and give him a chance to reconsider
                ShowWarningRequestDialog(strPermission, strTitle, strDescription);
            }
            //but if permission was denied twice, user selected 'Don't ask again' checkbox
            else if (m_vPermissionsWarned.Contains(strPermission))
            {
                //after second request, 'Don't ask again' requests dialog will appear
                ShowPostWarningRequestDialog(strPermission, strTitle, strDescription);
            }
            else
            {
                //first attempt to request permission, go straight ahead
                SystemRequestPermission(strPermission);
            }
        }
        else
        {
            Debug.LogWarning("Unsupported permission! - " + strPermission);
        }                
    }

    /// <summary>
    /// Shows the system default request permission dialog.
    /// </summary>
    /// <param name="strPermission">String permission.</param>
    public static void SystemRequestPermission(string strPermission)
    {
        EtceteraAndroidManager.onRequestPermissionsResultEvent -= EvRequestPermissionsResult;
        EtceteraAndroidManager.onRequestPermissionsResultEvent += EvRequestPermissionsResult;
        EtceteraAndroid.requestPermissions(new string[] { strPermission }, PERM_REQUEST_CODE);
    }

    /// <summary>
    /// Determines whether the permission is <c>true</c> or not
    /// Ask to developer! Or be careful if method checkSelfPermission is used directly, because there might be no equals between granded state and permissions granted flag (see result)
    /// This check method returns cached POS by internal dictionary state to prevent this inequality. Permission states are updated after request directly, or on app's pause (resume) state
    /// </summary>
    /// <returns>Cached POS</returns>
    /// <param name="strPermission">String permission.</param>
    public static bool CheckSelfPermission(string strPermission)
    {
        if (m_vPermissionsDict.ContainsKey(strPermission))
        {
            return m_vPermissionsDict[strPermission];
        }

        Debug.LogWarning("Unsupported permission! - " + strPermission);
        return false;                
    }
        
    private static void CheckPermissions()
    {
        CheckPermission(PERM_WRITE_EXTERNAL_STORAGE);
        CheckPermission(PERM_READ_PHONE_STATE);
        CheckPermission(PERM_GET_ACCOUNTS);
    }

    private static void CheckPermission(string strPermission)
    {
        var isGranted = EtceteraAndroid.checkSelfPermission(strPermission);
        if (m_vPermissionsDict.ContainsKey(strPermission))
        {
            if (m_vPermissionsDict[strPermission] != isGranted)
            {
                m_vPermissionsDict[strPermission] = isGranted;

                if (EventPermissionChanged != null)
                    EventPermissionChanged.Invoke(strPermission, isGranted);
            }
        }
        else
        {
            m_vPermissionsDict.Add(strPermission, isGranted);
        }
    }

    /// <summary>
    /// Raises the application pause event and forces recheck granted permissions state
    /// </summary>
    /// <param name="bPause">If set to <c>true</c> b pause.</param>
    private void OnApplicationPause(bool bPause)
    {
        if (!bPause)
        {
            CheckPermissions();
        }
    }

    #region Dialogs
        
    private static void ShowPostWarningRequestDialog(string strPermission, string strTitle, string strDescription)
    {
        string[] arrButtons = { LocalizationManager.singleton.GetText("ID_PERM_OK") };
        string strMessage = string.Format("{0}\n{1}", strDescription, LocalizationManager.singleton.GetText("ID_PERM_SYSTEM"));

        m_strAlertPermission = strPermission;

        EtceteraWrapper.AddAlertDelegate(EvAlertButtonPostWarningRequestPermission);
        EtceteraWrapper.showAlertWithTitleMessageAndButtons(string.Empty, strMessage, arrButtons);
    }

    private static void ShowWarningRequestDialog(string strPermission, string strTitle, string strDescription)
    {
        string[] arrButtons = {LocalizationManager.singleton.GetText("ID_PERM_OK"), LocalizationManager.singleton.GetText("ID_PERM_CANCEL") };
        m_strAlertPermission = strPermission;

        EtceteraWrapper.AddAlertDelegate(EvAlertButtonWarningRequestPermission);
        EtceteraWrapper.showAlertWithTitleMessageAndButtons(string.Empty, strDescription, arrButtons);

    }

    #endregion

    #region System events

    private static void SetPermission(string strPermission, bool bResult)
    {
        if (m_vPermissionsDict.ContainsKey(strPermission))
        {
            m_vPermissionsDict[strPermission] = bResult;

            if (EventPermissionChanged != null)
                EventPermissionChanged.Invoke(strPermission, bResult);
        }
    }

    private static void EvAlertButtonPostWarningRequestPermission(string strButton)
    {
        EtceteraWrapper.RemoveAlertDelegate(EvAlertButtonPostWarningRequestPermission);
        SetPermission(m_strAlertPermission, false);
    }

    private static void EvAlertButtonWarningRequestPermission(string strButton)
    {
        EtceteraWrapper.RemoveAlertDelegate(EvAlertButtonWarningRequestPermission);
        
        if (LocalizationManager.singleton.GetText("ID_PERM_OK") == strButton)
        {
            SystemRequestPermission(m_strAlertPermission);
        }
        else            
        {
            SetPermission(m_strAlertPermission, false);
        }
    }

    // Android 6.0 and greater event callback method when a permission request is completed
    private static void EvRequestPermissionsResult(EtceteraAndroidManager.PermissionsResult pPermissionResult)
    {
        if (pPermissionResult.requestCode == PERM_REQUEST_CODE)
        {
            EtceteraAndroidManager.onRequestPermissionsResultEvent -= EvRequestPermissionsResult;

            for (int i = 0; i < pPermissionResult.permissions.Length; ++i)
            {
                SetPermission(pPermissionResult.permissions[i], pPermissionResult.grantResults[i]);
            }
        }
    }
    #endregion

    #region Logs
    /// <summary>
    /// Debug purpose
    /// </summary>
    /// <param name="msg"> message to be logged</param>
    [System.Diagnostics.Conditional("ENABLE_LOGS")]
    protected static void Log(string msg)
    {
        Debug.Log("<IDPermissionsManager>: " + msg);
    }
    #endregion
}
