/*
 * Connects the game to Google Play Games Services through the Prime31 PlayGameServices and
 * GPGManager APIs on a single instance: sign-in, score reporting, achievement unlocks, loading
 * leaderboard scores into a "friends to beat" list, and avatar downloads. Scores and achievement
 * progress go into local caches first. These caches are saved through PlayerPrefsWrapper on pause
 * and destroy, reloaded in Awake, and cleared entry by entry when GPGManager reports a success,
 * which its handlers map back to game keys through inverse dictionaries. Leaderboard loads share
 * the pending-request fields m_strRetrieveCategoryFriendToBeat and m_strRetrieveScorePlayerID,
 * which the single load-success handler reads and then clears.
 */
#define DEBUG_MODE

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class TGameCenterWrapper : TSingleton<TGameCenterWrapper>
{
	#region GameCenter Events & Properities
	/// <summary>
	/// Raised with the leaderboard key and the whole sorted friends-to-beat list, after a non-empty
	/// score load while a friends-to-beat request is pending.
	/// </summary>
	public static event System.Action<string, List<GCFriend>> EventRetrieveFriendsToBeatFinished;
	/// <summary>
	/// Raised after every non-empty score load with new GCFriend copies of all returned scores,
	/// whichever request started the load.
	/// </summary>
	public static event System.Action<List<GCFriend>> EventRetrieveFriendsScoresFinished;
	/// <summary>
	/// Raised at most once per stored player ID, when a load result contains the ID set by
	/// RetrieveScoresForPlayerID or RetrieveFriendToBeatForPlayerID.
	/// </summary>
	public static event System.Action<GCFriend> EventRetrieveScoreForPlayerIDFinished;
	/// <summary>
	/// Raised with a player ID when that player's avatar texture is available in m_vPlayersAvatars,
	/// whether it was already cached or just downloaded.
	/// </summary>
	public static event System.Action<string> EventProfilePhotoLoaded;
	public bool SystemAllowChallenges { get { return m_bSystemAllowChallenges; } }
	public int NumFriendsToBeat { get { return m_vFriendsToBeat.Count; } }

	#endregion

	#region Dictionaries & Parameters

	public const string GOOGLE_PLAY_CLIENT_ID = "YOUR_GOOGLE_PLAY_CLIENT_ID.apps.googleusercontent.com";
	private bool m_bSystemAllowChallenges = false;
	private int m_nHiScore = 0;
	/// <summary>
	/// Action to run once after the next successful authentication. It is cleared on success after
	/// running, and on failure without running.
	/// </summary>
	private Callback m_LoginCallback;
	/// <summary>
	/// Static so that the static IsGameCenterReady can read it. The authentication handlers and
	/// SignOut set it.
	/// </summary>
	private static bool m_bPlayerAuthentificated = false;

	/// <summary>
	/// Maps a game-side leaderboard key to the service leaderboard ID. It is built in Awake and
	/// stays null until then, so calls that index it need Awake to have run.
	/// </summary>
	private static Dictionary<string, string> m_vLeaderboadDictionary	= null;
	private static Dictionary<string, string> m_vAchiementDictionary	= null;
	
	/// <summary>
	/// Maps a service ID back to the game key, so that success callbacks can find and remove the
	/// matching cached entry.
	/// </summary>
	private static Dictionary<string, string> m_vInvertLeaderboadDictionary	= null;
	private static Dictionary<string, string> m_vInvertAchiementDictionary	= null;
	
	/// <summary>
	/// Local player info from the last successful authentication; the identifier and alias getters
	/// return empty strings while it is null.
	/// </summary>
	private static GPGPlayerInfo	m_PlayerInfo	= null;
	private Dictionary<string, GCFriend> m_vFriends		= new Dictionary<string, GCFriend>();
	/// <summary>
	/// Highest unconfirmed score per leaderboard key. An entry stays until EvReportScoreFinished
	/// sees that board's submission succeed.
	/// </summary>
	private Dictionary<string, long>	m_vCashedLeaderboards	= new Dictionary<string, long>();

	/// <summary>
	/// Achievements known to be complete (100 percent or more). AwardAchievement uses it to send
	/// each unlock only once.
	/// </summary>
	private Dictionary<string, float>	m_vAchievements		= new Dictionary<string, float>();
	/// <summary>
	/// Latest unconfirmed progress per achievement key, kept until EvAwardAchievementSucceeded
	/// reports the unlock.
	/// </summary>
	private Dictionary<string, float>	m_vCashedAchievements	= new Dictionary<string, float>();
	
	private Dictionary<string, Texture2D>	m_vPlayersAvatars	= new Dictionary<string, Texture2D>();
	/// <summary>
	/// Entries for the leaderboard key in m_strFriendsToBeatLeaderboardID, sorted from highest to
	/// lowest value after each load. GetFriendToBeat relies on that order.
	/// </summary>
	private List<GCFriend>	m_vFriendsToBeat = new List<GCFriend>();
	/// <summary>
	/// Leaderboard key that the current list belongs to. It is also the prefix under which
	/// SaveFriendsToBeat persists the list.
	/// </summary>
	private string	m_strFriendsToBeatLeaderboardID	= string.Empty;
	private string	m_strLeaderboardNamePostScore	= string.Empty;
	/// <summary>
	/// Key of a pending friends-to-beat load. Empty means a load result only feeds the general
	/// events. It is cleared after every non-empty result.
	/// </summary>
	private string  m_strRetrieveCategoryFriendToBeat = string.Empty;
	/// <summary>
	/// When true, a failed authentication shows no toast. It returns to true after one failure has
	/// been shown.
	/// </summary>
	private static bool m_bSilentLogin = true;
	private string m_strRetrieveScorePlayerID = string.Empty;

	/// <summary>
	/// One player's entry on one leaderboard. It is filled from a GPGScore or from PlayerPrefs keys
	/// written by Save.
	/// </summary>
	public class GCFriend
	{
		public string _Id;
		public string _Alias;
		public string _AvatarPath;
		public string _Category;
		public long	  _Value;
		public int	  _Rank;

		public GCFriend() { }
		public GCFriend(string strID, string strAlias, string strAvatarPath)
		{
			_Id				= strID;
			_Alias			= strAlias;
			_AvatarPath		= strAvatarPath;
			_Value			= 0;
		}
		public GCFriend(GPGScore coScore, string strLeaderboardID)
		{
			Init(coScore, strLeaderboardID);
		}
		
		public void Init(GPGScore coScore, string strLeaderboardID)
		{
			_AvatarPath		= coScore.avatarUrl;
			_Id				= coScore.playerId;
			_Alias			= coScore.displayName;
			
			// Convert.ToInt64 turns the score value into a long, whatever numeric type the plugin
			// reports.
			_Value			= System.Convert.ToInt64(coScore.value);
			_Category		= strLeaderboardID;
			_Rank			= (int)coScore.rank;
		}
		
		/// <summary>
		/// The index key stores only the ID, and every other field is keyed by category plus ID, so
		/// Load must read the ID first. Example: category "minicans", index 0, ID "p1" writes
		/// "FTBID_minicans0" = "p1" and "FTB_minicansp1_Alias". _Value is stored through an int
		/// cast, so only values within int range round-trip.
		/// </summary>
		public void Save(int nIndex, string strCategory)
		{
			PlayerPrefsWrapper.SetString("FTBID_" + strCategory + nIndex, _Id);
			PlayerPrefsWrapper.SetStringSecure("FTB_" + strCategory + _Id + "_Alias", _Alias);
			PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_AvatarPath", _AvatarPath);
			PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_Category", _Category);
			PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_Value", (int)_Value);
			PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_Rank", _Rank);
		}
		
		/// <summary>
		/// If the index key is missing, _Id comes back empty and every other field falls back to
		/// its default.
		/// </summary>
		public void Load(int nIndex, string strCategory)
		{
			_Id				= PlayerPrefsWrapper.GetString("FTBID_" + strCategory + nIndex, string.Empty);
			_Alias			= PlayerPrefsWrapper.GetStringSecure("FTB_" + strCategory + _Id + "_Alias", string.Empty);
			_AvatarPath		= PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_AvatarPath", string.Empty);
			_Category		= PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_Category", string.Empty);
			_Value			= PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_Value", 0);
			_Rank			= PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_Rank", 0);
		}
	}

	private class LeaderboardSettings
	{
		public bool _IsSocial = false;
		public bool _IsPersonalWindow = false;
		public string _LeaderboardID = string.Empty;

		public LeaderboardSettings(bool bIsSocial, bool bIsPersonalWindow, string strleaderboardID)
		{
			_IsSocial = bIsSocial;
			_IsPersonalWindow = bIsPersonalWindow;
			_LeaderboardID = strleaderboardID;
		}
	}

    #endregion

    //================================================ MAIN HOOKS AND LOGIC

    #region MAIN HOOKS
    protected override void Awake()
	{
		// Only the object that is the singleton after base.Awake loads data, subscribes and
		// initialises the plugin; any duplicate instance skips all of it.
		base.Awake();

		if (this == singleton)
		{
			LoadSavedLeaderboards();
			LoadSavedAchievements();
			
			// These subscriptions are mirrored one-for-one in OnDestroy. Each handler overload is
			// chosen by matching the event's delegate type.
			GPGManager.authenticationSucceededEvent		+= EvPlayerAuthenticated;
			GPGManager.authenticationFailedEvent		+= EvAuthenticationFailed;
			GPGManager.submitScoreSucceededEvent		+= EvReportScoreFinished;
			GPGManager.submitScoreFailedEvent			+= EvReportScoreFailed;
			GPGManager.loadScoresSucceededEvent			+= EvRetrieveFriendsScoresDidLoad;
			GPGManager.loadScoresFailedEvent			+= EvLoadScoresForLeaderboardFailed;
			GPGManager.unlockAchievementSucceededEvent	+= EvAwardAchievementSucceeded;
			
			// Dictionary.Add throws on a repeated key, so keys must be unique. The inverse loops
			// below also need the service IDs to be unique.
			m_vLeaderboadDictionary = new Dictionary<string, string>();
			m_vLeaderboadDictionary.Add("barlocation", "YOUR_LEADERBOARD_ID_BARLOCATION");
			m_vLeaderboadDictionary.Add("winterlocation", "YOUR_LEADERBOARD_ID_WINTERLOCATION");
			m_vLeaderboadDictionary.Add("canknocked", "YOUR_LEADERBOARD_ID_CANKNOCKED");
			m_vLeaderboadDictionary.Add("minicans", "YOUR_LEADERBOARD_ID_MINICANS");
			
			m_vInvertLeaderboadDictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> pair in m_vLeaderboadDictionary)
			{
				m_vInvertLeaderboadDictionary.Add(pair.Value, pair.Key);
			}
			
			m_vAchiementDictionary = new Dictionary<string, string>();
			m_vAchiementDictionary.Add("E01", "YOUR_ACHIEVEMENT_ID_E01");
			m_vAchiementDictionary.Add("E02", "YOUR_ACHIEVEMENT_ID_E02");
			m_vAchiementDictionary.Add("E03", "YOUR_ACHIEVEMENT_ID_E03");
			m_vAchiementDictionary.Add("E04", "YOUR_ACHIEVEMENT_ID_E04");
			m_vAchiementDictionary.Add("E05", "YOUR_ACHIEVEMENT_ID_E05");
			m_vAchiementDictionary.Add("E06", "YOUR_ACHIEVEMENT_ID_E06");
			m_vAchiementDictionary.Add("M06", "YOUR_ACHIEVEMENT_ID_M06");
			m_vAchiementDictionary.Add("M08", "YOUR_ACHIEVEMENT_ID_M08");
			m_vAchiementDictionary.Add("H03", "YOUR_ACHIEVEMENT_ID_H03");
			
			m_vInvertAchiementDictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> pair in m_vAchiementDictionary)
			{
				m_vInvertAchiementDictionary.Add(pair.Value, pair.Key);
			}

			// Init comes after the handlers and dictionaries are in place, which the callbacks
			// index into.
			PlayGameServices.init(GOOGLE_PLAY_CLIENT_ID, false, false, true);
		}
	}

	protected override void OnDestroy()
	{
		if (this == singleton)
		{
			GPGManager.authenticationSucceededEvent		-= EvPlayerAuthenticated;
			GPGManager.authenticationFailedEvent		-= EvAuthenticationFailed;
			GPGManager.submitScoreSucceededEvent		-= EvReportScoreFinished;
			GPGManager.submitScoreFailedEvent			-= EvReportScoreFailed;
			GPGManager.loadScoresSucceededEvent			-= EvRetrieveFriendsScoresDidLoad;
			GPGManager.loadScoresFailedEvent			-= EvLoadScoresForLeaderboardFailed;
			GPGManager.unlockAchievementSucceededEvent	-= EvAwardAchievementSucceeded;

			// Writes pending scores, achievements and the friends-to-beat list so that the next
			// Awake can reload them.
			SaveCashedLeaderboards();
			SaveCashedAchievements();
			SaveFriendsToBeat();
		}
		
		base.OnDestroy();
	}
   
    
	/// <summary>
	/// Only pausing saves. Resuming does nothing, and the in-memory caches stay as they were.
	/// </summary>
	private void OnApplicationPause(bool bPause)
	{
		if(bPause == false)
		{
		}
		else
		{
			SaveCashedLeaderboards();
			SaveCashedAchievements();
			
			SaveFriendsToBeat();
		}
	}

    #endregion

    #region Login

	// Public Static
    
    public static bool IsGameCenterReady()
    {
        // Needs both the flag set by the authentication callback and the plugin's own signed-in
        // state.
        return m_bPlayerAuthentificated && PlayGameServices.isSignedIn();
    }
    
    public static void LoginToGameCenter(bool bSilent = false)
    {
    	// Stored before authenticating so that EvAuthenticationFailed knows whether to show the
    	// failure toast.
    	m_bSilentLogin = bSilent;

		if (!PlayGameServices.isSignedIn())
		{
	        PlayGameServices.authenticate();
		}
	}
	
	public static void SignOut()
	{
		if (PlayGameServices.isSignedIn())
		{
			// The local flag is cleared before signing out, so IsGameCenterReady turns false at
			// once.
			m_bPlayerAuthentificated = false;
			PlayGameServices.signOut();
		}
	}

	public static bool CanSendChallengeOsVersion()
	{
		return false;
	}
	
	public static string GetPlayerIdentifier()
	{
		return m_PlayerInfo != null ? m_PlayerInfo.playerId : string.Empty;
	}
	
	public static string GetPlayerAlias()
	{
		return m_PlayerInfo != null ? m_PlayerInfo.name : string.Empty;
	}
	
	// Public
	
	public void ShowLeaderboard(string strLeaderboardID)
	{
		// When ready, it first flushes cached scores, then opens the board for the key; an unknown
		// key opens the list of all boards. When not ready, it starts a non-silent login without
		// queuing a callback.
		if (IsGameCenterReady())
		{
			SubmitSavedScore();
			
			string sLeaderboardId;
			if (m_vLeaderboadDictionary.TryGetValue(strLeaderboardID, out sLeaderboardId)) 
			{
				PlayGameServices.showLeaderboard(sLeaderboardId);
			}
			else
			{
				PlayGameServices.showLeaderboards();
			}
		}
		else
		{
			LoginToGameCenter(false);
		}
	}
	
	
	public void ShowLeaderboard()
	{
		if (IsGameCenterReady())
		{
			SubmitSavedScore();

			PlayGameServices.showLeaderboards();
		}
		else
		{
			// Queues itself through m_LoginCallback, so the list opens after the next successful
			// authentication.
			m_LoginCallback = ShowLeaderboard;
			LoginToGameCenter();
		}
	}
	
	public void ShowAchievements()
	{
		if (IsGameCenterReady())
		{
			// Resends cached completed unlocks before the achievements screen opens.
			SubmitSavedAchievements();

			PlayGameServices.showAchievements();
		}
		else
		{
			m_LoginCallback = ShowAchievements;
			LoginToGameCenter();
		}
	}
	
	public void ChallengeFriends(int nScore, int sContext, string sBoardName, string sMessage)
	{
		Debug.LogWarning("Platforma nie wspiera ChallengeFriends!");
	}

	// Not Public

	public static bool  CanSubmitData(bool bShowAlert)
	{
		// Checks network reachability first, then readiness. Each failure can show its own
		// localized toast and returns false.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			if(bShowAlert)
			{
				EtceteraAndroid.showToast(TSingleton<LocalizationManager>.singleton.GetText("CK1_SYS_010"), true);
			}
			return false;
		}
		if(!IsGameCenterReady())
		{
			if(bShowAlert)
			{
				EtceteraAndroid.showToast(TSingleton<LocalizationManager>.singleton.GetText("CK1_SYS_006a"), true);
			}
			return false;
		}
		
		return true;
	}
	
	public static void LoadProfilePhotoForLocalPlayer()
	{
	}
	
	public Texture2D GetPlayerPhoto(string strPlayedID)
	{
		Texture2D cTex2D = null;
		
		// Returns null for an unknown ID and for an ID whose stored texture is null.
		if(m_vPlayersAvatars.ContainsKey(strPlayedID))
		{
			if(m_vPlayersAvatars[strPlayedID] != null)
			{
				cTex2D = m_vPlayersAvatars[strPlayedID];
			}
		}

		return cTex2D;
	}

	#endregion

	#region Scores

	public void ReportScore(long lScore, string strLeaderboardName)
	{
		IDebug.log("Report Score -> " + strLeaderboardName + " = " + lScore);
		// The score is cached before any send, so it survives being offline or a failed
		// submission. A key missing from the dictionary stays cached but is never submitted.
		CacheScore(lScore, strLeaderboardName);

		if(IsGameCenterReady())
		{
			if (m_vLeaderboadDictionary.ContainsKey(strLeaderboardName))
			{
				PlayGameServices.submitScore(m_vLeaderboadDictionary[strLeaderboardName], lScore, string.Empty);
			}
		}
	}


	#endregion

	#region Achievements

	public void AwardAchievement(string strAchievementID)
	{
		AwardAchievement(strAchievementID, 100.0f);
	}

	public void AwardAchievement(string strAchievementID, float fPercent)
	{
		// Only scores of 100 percent or more are recorded in m_vAchievements, so partial calls
		// repeat freely. Example: ("E01", 50) caches 50 and sends nothing; ("E01") then records
		// 100, caches it and unlocks; any later call for E01 is ignored.
		if(m_vAchievements.ContainsKey(strAchievementID) == false)// Only send first time
		{
			if(fPercent >= 100.0f)
			{
				m_vAchievements.Add(strAchievementID, fPercent);
			}

			CacheAchievements(strAchievementID, fPercent);

			if(IsGameCenterReady())
			{
				if (m_vAchiementDictionary.ContainsKey(strAchievementID))
				{
					if(fPercent >= 100.0f && m_vAchiementDictionary.ContainsKey(strAchievementID))
					{
						PlayGameServices.unlockAchievement(m_vAchiementDictionary[strAchievementID], true);
					}
				}
				else
				{
					Debug.LogError("Nie ma achievementu o ID = " + strAchievementID);
				}
			}
		}
	}

	#endregion

	#region Friends

	public void RetrieveScoresForPlayerID(string strPlayerID, string strLeaderboardID)
	{
		if(IsGameCenterReady())
        {
			m_strRetrieveScorePlayerID = strPlayerID;
			// The indexer throws KeyNotFoundException for an unknown leaderboard key. The result
			// arrives in EvRetrieveFriendsScoresDidLoad, and this call leaves the friends-to-beat
			// request field untouched.
			PlayGameServices.loadScoresForLeaderboard(m_vLeaderboadDictionary[strLeaderboardID], GPGLeaderboardTimeScope.AllTime, true, true);
        }
	}

	public void RetrieveFriendToBeatAndChallenge(string strCategoryFriendToBeat, int nHiScore)
	{
		if(IsGameCenterReady())
		{
			if(strCategoryFriendToBeat != string.Empty)
			{
				// Switching boards saves the current list under its old key, clears it, and loads
				// the persisted list for the new key. Asking again for the same board keeps the
				// list in memory.
				if(m_strFriendsToBeatLeaderboardID != strCategoryFriendToBeat)
				{
					if(m_vFriendsToBeat.Count > 0)
					{
						SaveFriendsToBeat();
						m_vFriendsToBeat.Clear();
					}
					LoadFriendsToBeat(strCategoryFriendToBeat);
				}
				
				m_nHiScore = nHiScore;
				m_strRetrieveCategoryFriendToBeat = strCategoryFriendToBeat;
				
				// The load result is merged into the list by AddFriendToBeat in
				// EvRetrieveFriendsScoresDidLoad.
				PlayGameServices.loadScoresForLeaderboard(m_vLeaderboadDictionary[strCategoryFriendToBeat], GPGLeaderboardTimeScope.AllTime, true, true);
			}
		}
		else 
		{
			// When not ready, the list is saved and emptied, so callers see NumFriendsToBeat as 0.
			if(m_vFriendsToBeat.Count > 0)
			{
				SaveFriendsToBeat();
				m_vFriendsToBeat.Clear();
			}
		}
	}

	public void RetrieveFriendToBeatForPlayerID(string strCategoryFriendToBeat, int nHiScore, string strPlayerID)
	{
		if(IsGameCenterReady())
        {
			// The player ID is stored only when ready; otherwise the call below just saves and
			// empties the list.
			m_strRetrieveScorePlayerID = strPlayerID;
        }
		
		RetrieveFriendToBeatAndChallenge(strCategoryFriendToBeat, nHiScore);
	}

	public void RetrieveFriends(bool bLoadPhoto)
	{
		IDebug.error("RetrieveFriends - nie zostala zaimplementowana");
	}
	
	public GCFriend GetFriendToBeat(int nScore)
	{
		// Scans the descending list from the lowest value upward and takes the first entry whose
		// value is at least nScore, so the result is the nearest score at or above it. If that
		// entry is the local player, the next higher entry is returned instead. Example: values
		// 900, 500, 300 with nScore 400 give the 500 entry, or the 900 entry if 500 is the local
		// player. It returns null when nothing reaches nScore.
		for (int i = m_vFriendsToBeat.Count - 1; i >= 0; i--)
		{
			if (m_vFriendsToBeat[i]._Value >= nScore)
			{
				if (i != 0 && m_vFriendsToBeat[i]._Id == GetPlayerIdentifier())
				{
					return m_vFriendsToBeat[i - 1];
				}
				else
				{
					return m_vFriendsToBeat[i];
				}
			}
		}
		return null;
		
	}

	public GCFriend GetFriendToBeat(string strPlayerID)
	{
		// Linear search by ID; returns null when the ID is absent.
		for (int i = 0; i < m_vFriendsToBeat.Count; i++)
		{
			if (m_vFriendsToBeat[i]._Id == strPlayerID)
			{
				return m_vFriendsToBeat[i];
			}
		}
		return null;
		
	}
	#endregion

	#region DataLoadingAndSaving
	
	private void SaveCashedLeaderboards()
	{
		int nNumEntries = m_vCashedLeaderboards.Count;
		// Nothing is written when the cache is empty. Because LoadSavedLeaderboards resets the
		// stored count to 0, old indexed entries are not reloaded.
		if(nNumEntries > 0)
		{
			PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", nNumEntries);
			
			int nIndex = 0;
			foreach (KeyValuePair<string, long> kvPair in m_vCashedLeaderboards)
			{
				PlayerPrefsWrapper.SetStringSecure("Leaderboard_id" + nIndex, kvPair.Key);
				// Values are stored through an int cast, so only scores within int range survive a
				// save and reload.
				PlayerPrefsWrapper.SetIntSecure("Leaderboard_val" + nIndex, (int)kvPair.Value);
				nIndex++;
			}
		}
		
	}
	
	private void LoadSavedLeaderboards()
	{
		int nCashedLeaderboards = PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard", 0);
		string strLeaderboardId = string.Empty;
		for(int nI = 0; nI < nCashedLeaderboards; nI++)
		{
			strLeaderboardId = PlayerPrefsWrapper.GetStringSecure("Leaderboard_id" + nI, string.Empty);
			if(strLeaderboardId != string.Empty)
			{
				CacheScore(PlayerPrefsWrapper.GetIntSecure("Leaderboard_val" + nI, 0), strLeaderboardId);
			}
		}
		
		// Resetting the count makes each saved set load once; the entries are written again only
		// by SaveCashedLeaderboards.
		PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", 0);
	}
	
	private void SaveFriendsToBeat()
	{
		// The count key is the literal prefix plus the leaderboard key. LoadFriendsToBeat reads
		// exactly the same key.
		PlayerPrefsWrapper.SetInt("NumFriednsToBeat_" + m_strFriendsToBeatLeaderboardID, m_vFriendsToBeat.Count);

		for(int nI = 0; nI < m_vFriendsToBeat.Count; nI ++)
		{
			m_vFriendsToBeat[nI].Save(nI, m_strFriendsToBeatLeaderboardID);
		}
	}
	
	/// <summary>
	/// Appends to m_vFriendsToBeat without clearing it, so the caller must clear the list first to
	/// avoid mixing boards.
	/// </summary>
	private void LoadFriendsToBeat(string strCategory)
	{
		m_strFriendsToBeatLeaderboardID = strCategory;
		int nFriendsToBeat = PlayerPrefsWrapper.GetInt("NumFriednsToBeat_" + m_strFriendsToBeatLeaderboardID, 0);
	    
		GCFriend cFriend;
		for(int nI = 0; nI < nFriendsToBeat; nI ++)
		{
			cFriend = new GCFriend();
			cFriend.Load(nI, m_strFriendsToBeatLeaderboardID);
			m_vFriendsToBeat.Add(cFriend);
		}
	}
	
	
	private void RetrieveFriendToBeat()
	{
		if(m_strRetrieveCategoryFriendToBeat != string.Empty)
		{
			// Uses the pending key, and throws KeyNotFoundException if that key is not in the
			// leaderboard dictionary.
			PlayGameServices.loadScoresForLeaderboard(m_vLeaderboadDictionary[m_strRetrieveCategoryFriendToBeat], GPGLeaderboardTimeScope.AllTime, true, false);
		}
	}
	
	
	private void LoadPlayerData(string[] tPlayersID, bool bLoadPhotos)
	{
	}
	
	/// <summary>
	/// Last write wins, unlike CacheScore, so a lower percentage replaces a higher one.
	/// </summary>
	private void CacheAchievements(string strAchievementName, float fPercent)
	{
		if(m_vCashedAchievements.ContainsKey(strAchievementName))
		{
			m_vCashedAchievements[strAchievementName] = fPercent;
		}
		else
		{
			m_vCashedAchievements.Add(strAchievementName, fPercent);
		}
	}
	
	private void SaveCashedAchievements()
	{
		int nNumEntries = m_vCashedAchievements.Count;
		if(nNumEntries > 0)
		{
			// Pending entries are written only when there are some, while completed achievements
			// are always written with their count last.
			PlayerPrefsWrapper.SetIntSecure("NumCashedAchievements", nNumEntries);
			
			int nIndex = 0;
			foreach (KeyValuePair<string, float> kvPair in m_vCashedAchievements)
			{
				PlayerPrefsWrapper.SetStringSecure("Achieve_Cashed_id" + nIndex, kvPair.Key);
				PlayerPrefsWrapper.SetFloatSecure("Achieve_Cashed_val" + nIndex, kvPair.Value);
				nIndex++;
			}
		}
		
		int nIndexAC = 0;
		foreach (KeyValuePair<string, float> kvPair in m_vAchievements)
		{
			PlayerPrefsWrapper.SetStringSecure("Achieve_Complete_id" + nIndexAC, kvPair.Key);
			PlayerPrefsWrapper.SetFloatSecure("Achieve_Complete_val" + nIndexAC, kvPair.Value);
			nIndexAC++;
		}	
		PlayerPrefsWrapper.SetIntSecure("NumCompletedAchievements", nIndexAC);
	}
	
	private void LoadSavedAchievements()
	{
		int nCashedAchievements = PlayerPrefsWrapper.GetIntSecure("NumCashedAchievements", 0);
		string strAchievementId = string.Empty;
		for(int nI = 0; nI < nCashedAchievements; nI++)
		{
			strAchievementId = PlayerPrefsWrapper.GetStringSecure("Achieve_Cashed_id" + nI, string.Empty);
			if(strAchievementId != string.Empty)
			{
				CacheAchievements(strAchievementId, PlayerPrefsWrapper.GetFloatSecure("Achieve_Cashed_val" + nI, 0.0f));
			}
		}
		
		// Both counts are reset after reading, so each saved set loads once. Completed IDs already
		// present are skipped to avoid Add throwing.
		PlayerPrefsWrapper.SetIntSecure("NumCashedAchievements", 0);
		
		int nCompletedAchievements = PlayerPrefsWrapper.GetIntSecure("NumCompletedAchievements", 0);
		for(int nI = 0; nI < nCompletedAchievements; nI++)
		{
			strAchievementId = PlayerPrefsWrapper.GetStringSecure("Achieve_Complete_id" + nI, string.Empty);
			if(strAchievementId != string.Empty && m_vAchievements.ContainsKey(strAchievementId) == false)
			{
				m_vAchievements.Add(strAchievementId, PlayerPrefsWrapper.GetFloatSecure("Achieve_Complete_val" + nI, 0.0f));
			}
		}
		
		PlayerPrefsWrapper.SetIntSecure("NumCompletedAchievements", 0);
	}
	
	
	public void SubmitSavedAchievements()
	{
		if(IsGameCenterReady())
		{
			foreach (KeyValuePair<string, float> kvPair in m_vCashedAchievements)
			{
				// Only entries at 100 percent or more are sent, and partial progress stays cached.
				// Entries are removed later by EvAwardAchievementSucceeded, not during this loop.
				if(kvPair.Value >= 100.0f)
				{
					if (m_vAchiementDictionary.ContainsKey(kvPair.Key))
					{
						PlayGameServices.unlockAchievement(m_vAchiementDictionary[kvPair.Key], true);
					}
				}
			}
		}
	}

	private void CacheScore(long lScore, string strLeaderboardName)
	{
		// Keeps the highest score per key. Example: cached 120, then 90 leaves 120, then 150
		// stores 150.
		if (m_vCashedLeaderboards.ContainsKey(strLeaderboardName) == false)
		{
			m_vCashedLeaderboards.Add(strLeaderboardName, lScore);
		}
		else if (m_vCashedLeaderboards[strLeaderboardName] < lScore)
		{
			m_vCashedLeaderboards[strLeaderboardName] = lScore;
		}
	}


	public void SubmitSavedScore()
	{
		if(IsGameCenterReady())
		{
			// Every cached score with a known key is resubmitted; entries leave the cache only
			// through EvReportScoreFinished.
			foreach(KeyValuePair<string, long> kvPair in m_vCashedLeaderboards)
			{
				if (m_vLeaderboadDictionary.ContainsKey(kvPair.Key))
				{
					PlayGameServices.submitScore(m_vLeaderboadDictionary[kvPair.Key], kvPair.Value, string.Empty);
				}
			}

		}
	}
	#endregion

	#region GPG Callbacks

	private void EvPlayerAuthenticated(string playerId)
	{
		m_bPlayerAuthentificated = true;
		// Player info is fetched after the flag is set, and its avatar is requested if available.
		m_PlayerInfo = PlayGameServices.getLocalPlayerInfo();

		if (m_PlayerInfo != null)
		{
			LoadAvatar(m_PlayerInfo.playerId, m_PlayerInfo.avatarUrl);
		}
		
		if (m_LoginCallback != null)
		{
			m_LoginCallback();
		}
		
		// Cleared after running so the queued action fires only once per login.
		m_LoginCallback = null;
	}

	private void EvAuthenticationFailed(string error)
	{
		m_bPlayerAuthentificated = false;
		// Dropping the queued action stops a later successful login from running a stale request.
		m_LoginCallback = null;

		if(!m_bSilentLogin)
		{
			m_bSilentLogin = true;
			EtceteraAndroid.showToast("Google Play Games sign in failed.\nError: " + error, true);
		}
	}

	void EvReportScoreFinished(string strCathegory)
	{
		print("Report Score Finished -> " + strCathegory);

		// Maps the service ID back to the game key. The inverse-dictionary indexer throws
		// KeyNotFoundException for an ID it does not contain.
		if(m_vCashedLeaderboards.ContainsKey(m_vInvertLeaderboadDictionary[strCathegory]))
		{
			m_vCashedLeaderboards.Remove(m_vInvertLeaderboadDictionary[strCathegory]);
		}
	}

	void EvReportScoreFinished(string strCathegory, Dictionary<string, object> vExtraData)
	{
		print("Report Score Finished -> " + strCathegory);
		
		if (m_vCashedLeaderboards.ContainsKey(m_vInvertLeaderboadDictionary[strCathegory]))
		{
			m_vCashedLeaderboards.Remove(m_vInvertLeaderboadDictionary[strCathegory]);
		}
	}
	
	void EvReportScoreFailed(string strError)
	{
		print("Report Score Failed -> " + strError);
	}
	
	void EvReportScoreFailed(string strLeaderboardID, string strError)
	{
		print("Report Score Failed -> " + strError + " to " + strLeaderboardID);
	}
	
	void EvLoadScoresForLeaderboardFailed(string strLeaderboardID, string strError)
	{
		print("Report Score Failed -> " + strError + " to " + strLeaderboardID);
	}
	
	void EvProfilePhotoLoaded(string path)
	{
		// The player ID is taken from the file name with every "G" replaced by "G:". Example:
		// "/files/G123.png" gives "G123", then "G:123".
		string strPlayerId = System.IO.Path.GetFileNameWithoutExtension(path).Replace("G", "G:");
		if (m_vFriends.ContainsKey(strPlayerId))
		{
			m_vFriends[strPlayerId]._AvatarPath = path;
		}
		else
		{
			m_vFriends.Add(strPlayerId, new GCFriend(string.Empty, string.Empty, path));
		}
		
		if (EventProfilePhotoLoaded != null)
		{
			EventProfilePhotoLoaded(strPlayerId);
		}
	}
	
	void EvProfilePhotoFailed(string error)
	{
		IDebug.log("<GC> EvProfilePhotoFailed: " + error);
	}
	
	void EvLoadPlayerDataFailed(string data)
	{
	}
	
	void EvAwardAchievementSucceeded(string strAchievementID, bool bNewlyUnlocked)
	{
		// Removes the confirmed achievement from the pending cache. An ID missing from the inverse
		// dictionary makes the indexer throw.
		if(m_vCashedAchievements.ContainsKey(m_vInvertAchiementDictionary[strAchievementID]))
		{
			m_vCashedAchievements.Remove(m_vInvertAchiementDictionary[strAchievementID]);
		}
	}

	void EvAwardAchievementSucceeded(string strAchievementID)
	{
		if(m_vCashedAchievements.ContainsKey(m_vInvertAchiementDictionary[strAchievementID]))
		{
			m_vCashedAchievements.Remove(m_vInvertAchiementDictionary[strAchievementID]);
		}
	}

	
    /// <summary>
    /// Updates an entry with the same player ID in place from the new score, or appends a new entry
    /// and requests its avatar.
    /// </summary>
    void AddFriendToBeat(GPGScore score, string strLeaderboard)
    {
        GCFriend cFriend = null;
        for (int nI = 0; nI < m_vFriendsToBeat.Count; ++nI)
        {
			if (m_vFriendsToBeat[nI]._Id == score.playerId)
            {
                cFriend = m_vFriendsToBeat[nI];
				m_vFriendsToBeat[nI].Init(score, strLeaderboard);
                break;
            }
        }

        if (cFriend == null)
        {
			m_vFriendsToBeat.Add(new GCFriend(score, strLeaderboard));
			LoadAvatar(score.playerId, score.avatarUrl);
        }
		else if (cFriend._AvatarPath != score.avatarUrl)
		{
			cFriend._AvatarPath = score.avatarUrl;
			LoadAvatar(score.playerId, score.avatarUrl);
		}
    }
	
	/// <summary>
	/// Sorts by descending value, with equal values comparing as 0. List.Sort is not stable, so
	/// ties may reorder.
	/// </summary>
	int SortFriends(GCFriend cFr1, GCFriend cFr2)
	{
		if (cFr1._Value < cFr2._Value)
		{
			return 1;
		}
		else if (cFr1._Value > cFr2._Value)
		{
			return -1;
		}
		
		return 0;
	}

    protected void EvRetrieveFriendsScoresDidLoad(List<GPGScore> list)
	{
		// An empty result does nothing, leaving the pending key and player ID set for the next
		// load.
		if(list.Count > 0)
		{
			if(m_strRetrieveCategoryFriendToBeat != string.Empty)
			{
				// Every result is merged, starting from the last element, and the list is
				// re-sorted before listeners receive it.
				for(int nI = list.Count - 1; nI >= 0; nI--)
				{
					AddFriendToBeat(list[nI], m_strRetrieveCategoryFriendToBeat);
				}
				
				m_vFriendsToBeat.Sort(SortFriends);
				if(EventRetrieveFriendsToBeatFinished != null)
				{
					EventRetrieveFriendsToBeatFinished(m_strRetrieveCategoryFriendToBeat, m_vFriendsToBeat);
				}
			}
			

			if (EventRetrieveFriendsScoresFinished != null)
			{
				// New copies are handed out, so listeners never get the entries held in
				// m_vFriendsToBeat.
				List<GCFriend> vScores = new List<GCFriend>();
				foreach (var coScore in list)
				{
					vScores.Add(new GCFriend(coScore, m_strRetrieveCategoryFriendToBeat));
				}

				EventRetrieveFriendsScoresFinished(vScores);
			}
			
			if(m_strRetrieveScorePlayerID != string.Empty && EventRetrieveScoreForPlayerIDFinished != null)
			{
				for(int nI = 0; nI < list.Count; nI++)
				{
					if(list[nI].playerId == m_strRetrieveScorePlayerID)
					{
						EventRetrieveScoreForPlayerIDFinished(new GCFriend(list[nI], m_strRetrieveCategoryFriendToBeat));
						// Cleared after the first match, so later loads do not report this player
						// again.
						m_strRetrieveScorePlayerID = string.Empty;
						break;
					}
				}
			}

			m_strRetrieveCategoryFriendToBeat = string.Empty;
		}
    }
 
    /// <summary>
    /// Calls to this method are compiled only where the ENABLE_LOGS symbol is defined; the
    /// DEBUG_MODE define above does not enable them.
    /// </summary>
    [System.Diagnostics.Conditional("ENABLE_LOGS")]
    static void Log(string message)
    {
        Debug.Log(message);
    }

    static string AvatarUrlToPath(string url)
    {
        string cachedPath = string.Empty;
        if (url != null && url.Contains("content"))
        {
            cachedPath = url.Replace("content://com.google.android.gms.games/", string.Empty);
            cachedPath = IDToolkit.singleton.getFilesDir() + "/" + cachedPath.Replace("/", "_") + ".png";
        }

        return cachedPath;
    }

    public void LoadAvatar(string strPlayerID, string strAvatarPath)
    {
        IDebug.log(this.GetType() + " -> LoadAvatar: " + strPlayerID + ", " + strAvatarPath);
        // Requests with an empty ID or URL are ignored. A cached texture fires the event at once
        // instead of downloading again.
        if (string.IsNullOrEmpty(strAvatarPath) == false && string.IsNullOrEmpty(strPlayerID) == false)
        {
            if (m_vPlayersAvatars.ContainsKey(strPlayerID) && m_vPlayersAvatars[strPlayerID] != null)
            {
                //Avatar photo in cache
                FireEventLoadUserAvatarSuccess(strPlayerID);
            }
            else
            {
                StartCoroutine(DownloadAvatar(strPlayerID, strAvatarPath));
            }
        }
    }

    protected IEnumerator DownloadAvatar(string strPlayerID, string strAvatarPath)
    {
        IDebug.log(this.GetType() + " >> LoadAvatar >> Alias = " + strPlayerID + " -> path = " + strAvatarPath);
        WWW www = new WWW(strAvatarPath);
        // Wait for download to complete or error,
        // and wait maximum 4.0 sec. for download.
        yield return www;
        float elapsedTime = 0.0f;
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 4.0f)
                break;
            yield return null;
        }

        try
        {
            if (string.IsNullOrEmpty(www.error) == true && www.texture != null && string.IsNullOrEmpty(strPlayerID) == false)
            {
                // A successful download replaces any stored texture for the ID and fires the
                // loaded event. On an error or missing texture it does nothing, and exceptions are
                // only logged.
                if (m_vPlayersAvatars.ContainsKey(strPlayerID))
                {
                    m_vPlayersAvatars[strPlayerID] = www.texture;
                }
                else
                {
                    m_vPlayersAvatars.Add(strPlayerID, www.texture);
                }
                FireEventLoadUserAvatarSuccess(strPlayerID);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Can't load avatar: " + e.Message);
        }
        www.Dispose();
    }

    public void ReleaseAvatars()
    {
        IDebug.log(this.GetType() + " -> ReleaseAvatars");
        // Stops every coroutine on this behaviour, including pending downloads, then drops all
        // textures. GetPlayerPhoto returns null until avatars are loaded again.
        StopAllCoroutines();
        m_vPlayersAvatars.Clear();
    }

    private void FireEventLoadUserAvatarSuccess(string strPlayerId)
    {
        if (EventProfilePhotoLoaded != null)
        {
            EventProfilePhotoLoaded(strPlayerId);
        }
    }

	#endregion

}
