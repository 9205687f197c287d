/*
 * Tracks one run's score, balls, bonus multiplier and level progress, keeping lasting values in
 * PlayerPrefs and working copies in the _Local fields. OnEnable loads the locals from PlayerPrefs
 * and OnDisable writes them back, but HighScore is written only by GameOver. Awake picks the skin,
 * resets a finished run and chooses the next scene, and Start finds the named audio sources and
 * draws the GUI. Each frame, Update moves the fade, scores objects in puszki that fall below y
 * -15, raises the high score, and decides whether the level is won or the balls have run out.
 * Every scene change goes through a fade that Update completes by loading reload_target, sometimes
 * after an interstitial ad.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStatus : MonoBehaviour
{
	public eLevelID LevelID;
	private string SelectedBoardName;

	/// <summary>
	/// Each static property below reads and writes PlayerPrefs directly, so its value survives
	/// scene loads and sessions. A getter returns 0 when its key has never been set.
	/// </summary>
	public static int MuteSound {
		get{
			return PlayerPrefs.GetInt("MuteSound",0);
		}

		set {
			PlayerPrefs.SetInt("MuteSound",value);
		}
	}

	/// <summary>
	/// Awake treats a value of 0 or less as the end of the previous run and starts a new one with 5
	/// balls.
	/// </summary>
	public static int BallsNo {
		get{
			return PlayerPrefs.GetInt("BallsNo",0);
		}
		
		set {
			PlayerPrefs.SetInt("BallsNo",value);
		}
	}

	public static int Points {
		get{
			return PlayerPrefs.GetInt("Points",0);
		}
		
		set {
			PlayerPrefs.SetInt("Points",value);
		}
	}

	public static int CansKnocked {
		get{
			return PlayerPrefs.GetInt("CansKnocked",0);
		}
		
		set {
			PlayerPrefs.SetInt("CansKnocked",value);
		}
	}


	/// <summary>
	/// Levels won in the current run: Update raises it on each win, Awake resets it to 0 with a new
	/// run, and Start turns it into KreskiLeveli marks.
	/// </summary>
	public static int Level {
		get{
			return PlayerPrefs.GetInt("Level",0);
		}

		set {
			PlayerPrefs.SetInt("Level",value);
		}
	}
	
	/// <summary>
	/// The high score is kept per skin: Skin 1 uses HighScore1 and Skin 2 uses HighScore2. Any
	/// other Skin value reads as 0 and drops writes, so Awake must set Skin before OnEnable reads
	/// this.
	/// </summary>
	public static int HighScore {
		get{
			if(PlayerPrefs.GetInt("Skin", 0) == 1)
				return PlayerPrefs.GetInt("HighScore1",0);
			else
				if(PlayerPrefs.GetInt("Skin", 0) == 2)
				return PlayerPrefs.GetInt("HighScore2",0);
			else
				return 0;
		}
		
		set {
			if(PlayerPrefs.GetInt("Skin", 0) == 1)
				PlayerPrefs.SetInt("HighScore1",value);
			else
				if(PlayerPrefs.GetInt("Skin", 0) == 2)
				PlayerPrefs.SetInt("HighScore2",value);
		}
	}


	
	public static int Bonus {
		get{
			return PlayerPrefs.GetInt("Bonus",0);
		}
		
		set {
			PlayerPrefs.SetInt("Bonus",value);
		}
	}
	
	/// <summary>
	/// Counts levels won in a row with at most one ball. OnLevelEndWon raises it or resets it to 0,
	/// and OnLevelEndLost resets it.
	/// </summary>
	public static int AchievementsStrikesNo {
		get {
			return PlayerPrefs.GetInt("StrikesNo",0);
		}
		
		set {
			PlayerPrefs.SetInt("StrikesNo",value);
		}
	}
	
	public static int AchievementsBombHitNo {
		get {
			return PlayerPrefs.GetInt("BombHitNo",0);
		}
		
		set {
			PlayerPrefs.SetInt("BombHitNo",value);
			// Below 100 the current value is passed to AwardAchievement, at exactly 100 the
			// achievement is awarded without a value, and above 100 nothing is reported.
			if(value < 100)
			{
				if(TGameCenterWrapper.singleton != null)
					TGameCenterWrapper.singleton.AwardAchievement("M06",value);
			}
			else if(value == 100)
			{
				if(TGameCenterWrapper.singleton != null)
					TGameCenterWrapper.singleton.AwardAchievement("M06");
			}
		}
	}
	
	public static int AchievementsEdgeHitNo {
		get {
			return PlayerPrefs.GetInt("EdgeHitNo",0);
		}
		
		set {
			PlayerPrefs.SetInt("EdgeHitNo",value);
			// The award fires only when the count is exactly 2, so later increments do not report
			// it again.
			if(value == 2)
			if(TGameCenterWrapper.singleton != null)
				TGameCenterWrapper.singleton.AwardAchievement("E03");
		}
	}
	
	public GUIIconSwitcher BallsText;
	public GameObject HighScoreStamp;
	public TextMesh PointsText;
	public TextMesh HighScoreText;
	
	public TextMesh ToBeatText;
	public Renderer ToBeatAvatar;
	public Texture2D ToBeatDefaultTexture = null;
	/// <summary>
	/// Id of the player whose photo is shown. UpdateRecordToBeat compares against it so the photo
	/// reloads only when the target changes.
	/// </summary>
	private string ToBeatPrevID = string.Empty;
	private TGameCenterWrapper.GCFriend ToBeat = null;
	
	public GameObject BonusZnaczek;
	public TextMesh BonusText;

	public GameObject ExtraBallZnaczek;
	public TextMesh ExtraBallText;
	
	private string orginal_higscore_text;
	private string orginal_tobeat_text;
	
	/// <summary>
	/// Objects added by RegisterPuszka. Update removes and scores each one that falls below y -15,
	/// and the level counts as won once the list is empty while game_on is true.
	/// </summary>
	private List<GameObject> puszki;
	
	/// <summary>
	/// Reset to 0 in Awake. A win with a value of 1 or less counts as a strike and raises
	/// Bonus_Local.
	/// </summary>
	[HideInInspector]
	public int balls_used;
	
	/// <summary>
	/// Set when the first object is registered. Update's win and out-of-balls checks run only while
	/// it is true, and a win or Restart clears it.
	/// </summary>
	private bool game_on;
	/// <summary>
	/// While true, Update stops after scoring and high-score tracking, so no win or loss is
	/// decided. It is set while a reload, the extra ball dialog or game over is pending.
	/// </summary>
	[HideInInspector]
	public bool block;
	
	AudioSource Oklaski1;
	AudioSource Oklaski2;
	AudioSource Oklaski3;
	AudioSource OklaskiShort;

	public AudioClip ExtraBallShowDialogSfx;
	public AudioClip ExtraBallCreatedSfx;
	public AudioSource Buu;
	
	public GUIIconSwitcher[] KreskiLeveli;
	
	/// <summary>
	/// Time of the last BallThrow. The out-of-balls check waits until 5 seconds after it.
	/// </summary>
	float throw_timer;
	float wait_timer;
	
	public GameObject Fader;
	/// <summary>
	/// Drives the Fader's alpha, clamped to 0..1. Starting at 3 and moving 0.15 per frame, the
	/// Fader stays opaque for about 14 frames and is hidden once fade drops below 0, after about 20
	/// frames.
	/// </summary>
	float fade = 3;
	
	float fade_dir = -0.15f;
	
	string reload_target;
	
	/// <summary>
	/// The locals are loaded in OnEnable and written back in OnDisable, apart from HighScore_Local,
	/// so changes made during play reach PlayerPrefs only then.
	/// </summary>
	public int Points_Local;
	public int BallsNo_Local;
	public int HighScore_Local;
	public int Bonus_Local;
	public int CansKnocked_Local;
	/// <summary>
	/// While true, beating the high score does not show HighScoreStamp. It comes from the
	/// NoHiScoreStamp pref and is cleared in UpdateGUI once the points equal a nonzero high score.
	/// </summary>
	bool no_hiscore_stap;
	
	public LightControl LightCtrl;
	
	public Light LightMain;
	
	public Light LightEnd;
	
	public bool game_over_lights;
	
	/// <summary>
	/// Update handles running out of balls only while this is true.
	/// </summary>
	public bool allowTryAgain = true;

	// How many golden cans should we shot down to get an extra ball?
	public static int coinsMultiplier = 1;

	// Is the last extra ball still available?
	public static bool extraBallAvailable = true;

	/// <summary>
	/// EventNewPlayerToBeat fires with an empty string whenever the to-beat target changes or a
	/// refresh is forced. EventExtraBall fires after a rewarded ad has finished.
	/// </summary>
	public static event System.Action<string> EventNewPlayerToBeat;
	public static event System.Action EventExtraBall;
	
	public Texture2D LastBallTexture;

	public Texture2D ExtraBallTexture;
	
	public GameObject GoldenCanPrefab;
	
	public GameObject ContinueButton;
	
	public GameObject ExtraBallButton;
	
	public bool tryAgain;

	/// <summary>
	/// Is ExtraBall dialog visible.
	/// </summary>
	public bool extraBallDialogVisible;

	private GameObject goldenPuszka;

	/// <summary>
	/// Awake has already set Skin by the time this runs, so HighScore reads the key for the current
	/// skin.
	/// </summary>
	void OnEnable() {
		TGameCenterWrapper.EventRetrieveFriendsToBeatFinished += EvRetrieveFriendsToBeatFinished;

		// No interstitial is shown at the end of a fade until RunFullScreenAd asks for one.
		m_bShowAd = false;
		
		Points_Local = Points;
		BallsNo_Local = BallsNo;
		HighScore_Local = HighScore;
		Bonus_Local = Bonus;
		CansKnocked_Local = CansKnocked;

		// Get the friend to beat once here without updating GUI
		int valueToBeat = Mathf.Max(HighScore_Local, Points_Local);
		// The lookup uses the larger of the saved high score and the current points.
		ToBeat = TGameCenterWrapper.singleton.GetFriendToBeat(valueToBeat);

		// Without a ready service or a network connection the to-beat text is hidden.
		// UpdateRecordToBeat and Update check its active flag, so this switches off all to-beat
		// refreshes.
		if(!TGameCenterWrapper.IsGameCenterReady() || Application.internetReachability == NetworkReachability.NotReachable) {
			ToBeatText.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// The next scene's OnEnable reads these values back. HighScore is not written here.
	/// </summary>
	void OnDisable() {
		TGameCenterWrapper.EventRetrieveFriendsToBeatFinished -= EvRetrieveFriendsToBeatFinished;

		Points = Points_Local;
		BallsNo = BallsNo_Local;
		Bonus = Bonus_Local;
		CansKnocked = CansKnocked_Local;
	}
	
	public static GameStatus instance;

	void Awake ()
	{
		SelectedBoardName = PlayerPrefs.GetString("SelectedBoard",string.Empty);

		// Skin selects which HighScore key is used from here on.
		if(LevelID == eLevelID.Bar)
			PlayerPrefs.SetInt("Skin", 1);

		if(LevelID == eLevelID.Winter) {
			if(Level == 0)
				TGameCenterWrapper.singleton.AwardAchievement ("E06"); 
			PlayerPrefs.SetInt("Skin", 2);
		}
		
		// At double time scale, Invoke delays and Time.time run twice as fast, so the 2 s and 3 s
		// Invoke delays and the 5 s throw wait take half as long in real time.
		Time.timeScale = 2f;
		
		GameStatus.instance = this;
		
		puszki = new List<GameObject>();
		
		balls_used = 0;
		
		// GameOver reaches this point with BallsNo_Local at 0, and so does Restart, and OnDisable
		// saves that value. A new run then starts with 5 balls, 0 points, level 0 and Bonus 1.
		if(BallsNo <= 0) {
			BallsNo = 5;
			Points = 0;
			Level = 0;
			Bonus = 1;
		}
		
		// Awake runs on every level load, so the multiplier reset and the one extra ball for the
		// IAP_ANDROID pref apply only while Level is 0.
		if(Level == 0) {
			GameStatus.coinsMultiplier = 1;
			if(PlayerPrefs.GetInt("IAP_ANDROID", 0) == 1)
				BallsNo+=1;
		}
		
		fade = 3;
		fade_dir = -0.15f;
		
		// This is the scene that ReloadLevel's fade loads, unless Restart replaces it.
		if(LevelID == eLevelID.Bar)
			reload_target = "Level 1";
		if(LevelID == eLevelID.Winter)
			reload_target = "Level 2";
		
		// The badge stays hidden until UpdateGUI sees more than 5 balls.
		ExtraBallZnaczek.SetActiveRecursively(false);
		
		if(PlayerPrefs.GetInt("OF_first_time",0) == 0)
		{
			PlayerPrefs.SetInt("OF_first_time",1);
			
			// SubmitHighscore is invoked by name, so renaming it silently stops this call. By then
			// OnEnable has filled HighScore_Local.
			Invoke("SubmitHighscore",2f);
		}
		
		// Zero points marks the start of a run: the stamp prefs are reset, and a fresh friend list
		// is requested when no known friend has at least the high score. The results arrive
		// through EvRetrieveFriendsToBeatFinished.
		if(Points == 0) {
			PlayerPrefs.SetInt("HiScoreStampUsed", 0);
			PlayerPrefs.SetInt("NoHiScoreStamp",0);

			if (TGameCenterWrapper.singleton != null) {
				ToBeat = TGameCenterWrapper.singleton.GetFriendToBeat(HighScore);
				if (ToBeat == null || ToBeat._Value < HighScore) {
					TGameCenterWrapper.singleton.RetrieveFriendToBeatAndChallenge(SelectedBoardName, HighScore);
				}
			}
		}
		
		// A zero high score turns the stamp off for the run. The pref stays set across level loads
		// until Points is 0 again or GameOver clears it.
		if(HighScore == 0)
			PlayerPrefs.SetInt("NoHiScoreStamp",1);
		
		if(PlayerPrefs.GetInt("NoHiScoreStamp",0) == 1)
			no_hiscore_stap = true;
		
		// The stamp stays visible across level loads only if it was already earned in this run.
		if(PlayerPrefs.GetInt("HiScoreStampUsed",0) == 0)
			HighScoreStamp.SetActiveRecursively(false);

		// The flag is static, so once it is false it carries over to later scene loads.
		extraBallAvailable &= IDRewardedAdsManager.AdsEnabled;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy() {
		// Removes the interstitial handler that Update may have added.
		IDAdsManager.EventInterstitialDismissingScreen -= EvInterstitialDismissingScreen;

		instance = null;

		UnregisterAdEvents();
	}
	
	void setAndroidPositions() {
		// Sets fixed positions for the marks and the extra ball badge per level. Bar uses indices
		// 0 to 19 and Winter indices 0 to 18, so KreskiLeveli needs at least 20 or 19 elements.
		if(LevelID == eLevelID.Bar)
		{
			KreskiLeveli[0].transform.localPosition = new Vector3(-3.359668f, -0.2743426f, -1.615823f);
			KreskiLeveli[1].transform.localPosition = new Vector3(-3.739348f, -0.2839811f, -1.837485f);
			KreskiLeveli[2].transform.localPosition = new Vector3(-4.110096f, -0.2762715f, -1.608312f);
			KreskiLeveli[3].transform.localPosition = new Vector3(-4.476542f, -0.2991443f, -1.826872f);
			KreskiLeveli[4].transform.localPosition = new Vector3(-4.840903f, -0.3475863f, -1.661269f);
			KreskiLeveli[5].transform.localPosition = new Vector3(-3.25426f, -0.3033819f, -0.9980027f);
			KreskiLeveli[6].transform.localPosition = new Vector3(-3.585145f, -0.3068511f, -1.300777f);
			KreskiLeveli[7].transform.localPosition = new Vector3(-3.885171f, -0.3430868f, -1.064113f);
			KreskiLeveli[8].transform.localPosition = new Vector3(-4.30146f, -0.3599201f, -1.232386f);
			KreskiLeveli[9].transform.localPosition = new Vector3(-4.640039f, -0.396927f, -1.006275f);
			KreskiLeveli[10].transform.localPosition = new Vector3(-3.31561f, -0.312119f, -0.4017126f);
			KreskiLeveli[11].transform.localPosition = new Vector3(-3.645074f, -0.3370484f, -0.6535513f);
			KreskiLeveli[12].transform.localPosition = new Vector3(-3.96418f, -0.3771375f, -0.3909117f);
			KreskiLeveli[13].transform.localPosition = new Vector3(-4.380871f, -0.3917868f, -0.6241969f);
			KreskiLeveli[14].transform.localPosition = new Vector3(-4.75272f, -0.3917869f, -0.4519663f);
			KreskiLeveli[15].transform.localPosition = new Vector3(-3.514263f, -0.3917872f, -0.02560081f);
			KreskiLeveli[16].transform.localPosition = new Vector3(-3.833301f, -0.3917875f, 0.3052529f);
			KreskiLeveli[17].transform.localPosition = new Vector3(-4.20708f, -0.3917874f, 0.03395252f);
			KreskiLeveli[18].transform.localPosition = new Vector3(-4.526024f, -0.3917873f, 0.1795278f);
			KreskiLeveli[19].transform.localPosition = new Vector3(-4.832617f,  -0.3917871f, -0.01898444f); // Last level
			
			ExtraBallZnaczek.transform.localPosition = new Vector3(-3.618457f, 0.05465566f, 0.04396754f);
		}
		
		if(LevelID == eLevelID.Winter)
		{
			KreskiLeveli[0].transform.localPosition = new Vector3( -2.463573f, -0.349988f, -0.6975684f); 
			KreskiLeveli[1].transform.localPosition = new Vector3( -2.761253f, -0.3499862f, -0.4773922f); 
			KreskiLeveli[2].transform.localPosition = new Vector3( -3.092158f, -0.3499826f, -0.7282664f); 
			KreskiLeveli[3].transform.localPosition = new Vector3( -3.295038f, -0.3499865f, -0.4316125f); 
			KreskiLeveli[4].transform.localPosition = new Vector3( -3.592788f, -0.3499883f, -0.6735385f); 
			
			KreskiLeveli[5].transform.localPosition =new Vector3( 2.404359f, -0.3499717f, -2.018453f); 
			KreskiLeveli[6].transform.localPosition =new Vector3( 1.933236f, -0.3499686f, -1.994961f); 
			KreskiLeveli[7].transform.localPosition =new Vector3( 1.443776f, -0.349966f, -2.017386f); 
			KreskiLeveli[8].transform.localPosition =new Vector3( 1.001238f, -0.3499639f, -1.994956f); 
			KreskiLeveli[9].transform.localPosition =new Vector3( 0.5707498f, -0.3499546f, -2.000515f); 
			KreskiLeveli[10].transform.localPosition =new Vector3( 0.1734748f, -0.3499496f, -2.036705f); 
			KreskiLeveli[11].transform.localPosition =new Vector3( -0.2211127f, -0.3499439f, -2.02293f); 
			KreskiLeveli[12].transform.localPosition =new Vector3( -0.6060967f, -0.3499362f, -2.01001f); 
			KreskiLeveli[13].transform.localPosition =new Vector3( -1.039532f, -0.3499332f, -2.023489f); 
			KreskiLeveli[14].transform.localPosition =new Vector3( -1.469029f, -0.3499284f, -2.050454f); 
			KreskiLeveli[15].transform.localPosition =new Vector3( -1.888897f, -0.3499314f, -1.996521f); 
			
			KreskiLeveli[16].gameObject.SetActiveRecursively(false);
			KreskiLeveli[17].gameObject.SetActiveRecursively(false);
			KreskiLeveli[18].gameObject.SetActiveRecursively(false);
			
			ExtraBallZnaczek.transform.localPosition = new Vector3(1.962003f, 1.087008f, -5.556161f);
		}
		
	}
	
	void Start ()
	{
		// Applause sources are found by GameObject name anywhere in the scene. Any that is missing
		// stays null, and the win sounds check for that.
		Object[] p = Object.FindObjectsOfType(typeof(AudioSource));
		for(int i=0;i!=p.Length;i++)
		{
			if(p[i].name=="Oklaski1") {
				Oklaski1 = (AudioSource)p[i];
				Oklaski1.priority = 128;
			}
			if(p[i].name=="Oklaski2") {
				Oklaski2 = (AudioSource)p[i];
				Oklaski2.priority = 128;
			}
			if(p[i].name=="Oklaski3") {
				Oklaski3 = (AudioSource)p[i];
				Oklaski3.priority = 128;
			}
			if(p[i].name=="OklaskiShort") {
				OklaskiShort = (AudioSource)p[i];
				OklaskiShort.priority = 128;
			}
		}
		
		// The original texts serve as format templates: HighScoreText fills {0}, and ToBeatText
		// fills {0} with the value and {1} with the alias. They must be captured before the first
		// UpdateGUI.
		orginal_higscore_text = HighScoreText.text;
		orginal_tobeat_text = ToBeatText.text;
		
		UpdateGUI(false);
		
		// Forced so the photo loads on the first frame, without animation.
		UpdateRecordToBeat(true, false);
		
		if(Bonus_Local > 1)
		{
			BonusZnaczek.SetActiveRecursively(true);
			BonusText.text = "" + Bonus_Local;
			BonusZnaczek.GetComponent<Animation>().Play();
		}
		else
		{
			BonusZnaczek.SetActiveRecursively(false);
			BonusText.text = "2";
		}
		
		// Each mark covers five levels. IconID is the remaining count capped at 4, and marks with
		// a negative count are hidden. Example at Level 7: mark 0 gets 7, shown as 4; mark 1 gets
		// 2; mark 2 gets -3 and is hidden.
		int c = Level;
		
		for(int i=0;i!=KreskiLeveli.Length;i++)
		{
			if(c <= 4 && c >= 0)
				KreskiLeveli[i].IconID = c;
			else
				KreskiLeveli[i].IconID = 4;
			
			if(c < 0) KreskiLeveli[i].gameObject.SetActiveRecursively(false);
			
			c-=5;
		}

	}

	/// <summary>
	/// Submits the highscore.
	/// </summary>
	public void SubmitHighscore()
	{
		// A zero high score is not reported.
		if(HighScore_Local == 0)
			return;

		if (TGameCenterWrapper.IsGameCenterReady()) {
			TGameCenterWrapper.singleton.ReportScore(HighScore_Local, SelectedBoardName);
			// Two boards are reported: the selected one and "canknocked".
			TGameCenterWrapper.singleton.ReportScore(CansKnocked_Local, "canknocked");
		}
	}

	public void Restart(string target)
	{
		KillSounds();
		reload_target = target;
		// A ball count of 0 is saved by OnDisable, so the next Awake starts a new run. Clearing
		// game_on stops Update's level checks during the fade.
		BallsNo_Local = 0;
		game_on = false;
		
		ReloadLevel();
	}
	
	void Update() {
		// While the dialog is open the whole frame is frozen, including the fade and scoring.
		if (extraBallDialogVisible)
			return;

		// Each frame the light moves 10% of the remaining way toward intensity 8.
		if(game_over_lights && LightEnd != null) LightEnd.intensity = Mathf.Lerp(LightEnd.intensity, 8.0f , 0.1f);
		
		// fade_dir is 0 while no fade is running. Otherwise fade moves by it once per frame,
		// regardless of time scale.
		if(fade_dir > 0 || fade_dir < 0)
		{
			fade += fade_dir;
			
			if(fade < 0)
			{
				fade_dir = 0;
				Fader.SetActiveRecursively(false);
			}
			
			// A fade from ReloadLevel passes 1 on the seventh frame (0.15 × 7 = 1.05).
			if(fade > 1 && fade_dir > 0)
			{
				fade_dir = 0;

				bool bLoadLevel = true;
				// If RunFullScreenAd asked for an ad and one is shown, the load waits for
				// EvInterstitialDismissingScreen. If ShowInterstitial returns false, the level
				// loads now.
				if (m_bShowAd) {
					if (IDAdsManager.singleton && IDAdsManager.singleton.IsInterstitialAllowed()) {
						IDAdsManager.EventInterstitialDismissingScreen += EvInterstitialDismissingScreen;
						bLoadLevel = !IDAdsManager.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Levels);
					}
				}
				
				if(bLoadLevel)
					Application.LoadLevel(reload_target);
			}

			Color col = Color.white;
			col.a = Mathf.Clamp01(fade);
			
			Fader.GetComponent<Renderer>().material.SetColor("_Color",col);
		}
		
		// Walks backwards so RemoveAt does not skip entries. Each fallen object adds Bonus_Local
		// points (Bonus 3 gives +3) and one to CansKnocked_Local.
		for(int i=puszki.Count - 1;i>=0;i--)
		if(puszki[i].transform.position.y< -15)
		{
			Object.Destroy(puszki[i]);
			puszki[i].SetActiveRecursively(false);
			puszki.RemoveAt(i);
			
			Points_Local+=1 * Bonus_Local;
			CansKnocked_Local++ ;
			
			if(Points_Local > 50)
			{
				TGameCenterWrapper.singleton.AwardAchievement("E05");
			}
			
			UpdateGUI();
		}
		
		if(Points_Local > HighScore_Local) {
			HighScore_Local = Points_Local;
			// UpdateGUI runs before the stamp check, and because the points now equal a nonzero
			// high score it clears no_hiscore_stap.
			UpdateGUI();
			
			if(!no_hiscore_stap)
			{
				HighScoreStamp.SetActiveRecursively(true);
				PlayerPrefs.SetInt("HiScoreStampUsed", 1);
			}
			
			if (ToBeatText.gameObject.active) {
				ToBeat = TGameCenterWrapper.singleton.GetFriendToBeat(HighScore_Local);
			}
		}
		
		if(block) return;
		
		if(game_on)
		{
			// A win happens when every registered object is gone. Bonus rises to at most 9 after a
			// level cleared with one ball or none and otherwise drops to 1, and one ball is added
			// for the next level.
			if(puszki.Count == 0)
			{
				OnLevelEndWon ();
				if(balls_used<=1) { Bonus_Local++; if(Bonus_Local > 9) Bonus_Local = 9; }
				else { Bonus_Local = 1; }
				Level++;
				BallsNo_Local +=1;
				
				if(balls_used<=1)
				{
					
					// r is 0, 1 or 2. The % 3 covers Random.value returning exactly 1.
					int r = (int)(Random.value*3) % 3;
					switch(r)
					{
					case 0: if(Oklaski1) { Oklaski1.Stop(); Oklaski1.Play(); } break;
					case 1: if(Oklaski2) { Oklaski2.Stop(); Oklaski2.Play(); }  break;
					case 2: if(Oklaski3) { Oklaski3.Stop(); Oklaski3.Play(); }  break;
					}
					
				}
				else
				{
					if(OklaskiShort) { OklaskiShort.Stop(); OklaskiShort.Play(); }
				}
				
				// Reloads after 3 scaled seconds. Setting block stops the win from being counted
				// again in the meantime.
				Invoke ("ReloadLevel",3f);
				block = true;
				game_on = false;
			}

			// Out of balls: the decision waits 5 s after the last throw and then for every
			// remaining object to move no faster than 0.01. Both checks repeat each frame.
			if(BallsNo_Local <= 0 && allowTryAgain) {
				if(Time.time > throw_timer + 5) {
					bool wait = false;
					for(int i=0;i!=puszki.Count;i++) {
						if(puszki[i].GetComponent<Rigidbody>().velocity.magnitude > 0.01f) {
							wait = true;
							wait_timer = Time.time;
						}
					}

					if(!wait) {
						// The extra ball is offered only if it has not been used, the device is
						// online and a rewarded ad is ready. Both outcomes set block, so this runs
						// once.
						if(extraBallAvailable && Application.internetReachability != NetworkReachability.NotReachable 
						   && IDRewardedAdsManager.IsAdvertAvailable("RewardedAd")) {
							ExtraBall();
						} else {
							GameOver();
						}
					}
				} else {
					wait_timer = Time.time;
				}
			}
		}
	}
	
	void ExtraBall () {
		// The ad handlers are registered before the dialog opens, so a finish, skip or failure
		// each report back here. block and extraBallDialogVisible freeze Update until then.
		RegisterAdEvents();
		
		block = true;
		ExtraBallButton.BroadcastMessage ("Open",SendMessageOptions.DontRequireReceiver);
		
		extraBallDialogVisible = true;
		
		if(GameStatus.instance.LightCtrl != null) { 
			GameStatus.instance.LightCtrl.RunExtraBallAnim ();
		}

		if(ExtraBallShowDialogSfx)
			audio.PlayOneShot(ExtraBallShowDialogSfx);

		ContinueButton cb = this.ContinueButton.GetComponent<ContinueButton>();
		if(cb)
			cb.HideButtons();
	}
	
	public void GameOver() {
		// Captured before clearing, so the lights and back button can show whether the game ended
		// from the extra ball dialog.
		bool extraBallVisible = extraBallDialogVisible;
		
		extraBallDialogVisible = false;
		tryAgain = true;
		
		OnLevelEndLost();
		
		block = true;
		
		// SubmitHighscore reads HighScore_Local, so the score from this run is included.
		SubmitHighscore();
		
		UpdateGUI();
		
		// Must run before HighScore is saved below, because it compares the points with the
		// previously stored high score.
		RunFullScreenAd();
		
		Invoke ("PlayBoo",0.5f);
		
		
		PlayerPrefs.SetInt("HiScoreStampUsed", 0);
		PlayerPrefs.SetInt("NoHiScoreStamp",0);
		
		
		// HighScore is written to PlayerPrefs only here.
		HighScore = HighScore_Local;
		
		
		if(GameStatus.instance.LightCtrl != null) {
			if(extraBallVisible) {
				ContinueButton cb = this.ContinueButton.GetComponent<ContinueButton>();
				if(cb) {
					cb.ShowBackButton();
				}
				GameStatus.instance.LightCtrl.RunExtraBallEndAnim ();
			} else {
				GameStatus.instance.LightCtrl.RunEndAnim ();
			}
		}
		
		// spawn1 and spawn2 are true when this run's high score beats the level's Challenge or
		// Share pref.
		bool spawn1 = false;
		if(LevelID == eLevelID.Bar)
		if(PlayerPrefs.GetInt("ChallengeBar", 0) < HighScore_Local)
			spawn1 = true;
		if(LevelID == eLevelID.Winter)
			if(PlayerPrefs.GetInt("ChallengeWinter", 0) < HighScore_Local)
				spawn1 = true;
		
		bool spawn2 = false;
		if(LevelID == eLevelID.Bar)
		if(PlayerPrefs.GetInt("ShareBar", 0) < HighScore_Local)
			spawn2 = true;
		if(LevelID == eLevelID.Winter)
			if(PlayerPrefs.GetInt("ShareWinter", 0) < HighScore_Local)
				spawn2 = true;

		// Hot fix for 4.2 - No challenges displayed
		spawn1 = false;
		
		ButtonsWlot from = GameGUI.instance.TryAgain.GetComponent<ButtonsWlot>();
		ButtonsWlot to = GameGUI.instance.Share.GetComponent<ButtonsWlot>();
		ButtonsWlot bw3 = GameGUI.instance.ChallengeFriends.GetComponent<ButtonsWlot>();
		
		Vector3 move_delta = Vector3.zero;
		
		Vector3 delta_j = bw3.end - from.end;
		
		// Each following button sits 1.4 units below the one before it.
		delta_j = new Vector3(0,-1.4f,0);
		
		if(spawn1 && spawn2)
			move_delta = new Vector3(0,1,0); // dodaj trzeci button - wepchnij wszystko o 1 wyzej
		
		from.start += move_delta;
		from.end += move_delta;
		
		// tt and tte hold the next free slot, one step below TryAgain. Each button shown takes
		// that slot and moves it down.
		Vector3 tt = from.start;
		Vector3 tte = from.end;
		
		tt += delta_j;
		tte += delta_j;
		
		if(spawn1)
		{
			bw3.pos = bw3.start = tt;
			bw3.end = tte;
			
			tt += delta_j;
			tte += delta_j;
			
			GameGUI.instance.ChallengeFriends.SetActive(true);
		}
		else
		{
			GameGUI.instance.ChallengeFriends.SetActive(false);
		}
		
		if(spawn2)
		{
			// Share is also shifted one unit to the right.
			to.pos = to.start = tt + Vector3.right;
			to.end = tte + Vector3.right;
			
			tt += delta_j;
			tte += delta_j;
		}
		else
		{
			GameGUI.instance.Share.SetActive(false);
		}
		
		ContinueButton.BroadcastMessage ("Open",SendMessageOptions.DontRequireReceiver);
		
		if(LightEnd != null) LightEnd.enabled = true;
		
		// Starts the LightEnd ramp in Update.
		game_over_lights = true;
	}
	
	private void PlayBoo() {
		Buu.Play ();
	}
	
	private void EvInterstitialDismissingScreen() {
		// Completes the deferred load once the interstitial closes, and unsubscribes so a later ad
		// cannot trigger a second load.
		m_bShowAd = false;
		IDAdsManager.EventInterstitialDismissingScreen -= EvInterstitialDismissingScreen;
		Application.LoadLevel(reload_target);
	}
	
	private bool m_bShowAd;
	
	public void RunFullScreenAd()
	{
		// Show rating alert for users with at least 100 points
		if(Points_Local >= 100 && Points_Local > HighScore) {
			string title = "Do you like this game?";
			string message = "Please review this game if you do!";
			Prime31.EtceteraAndroid.askForReview(0, 0, 0, title, message, false);
		} else {
			m_bShowAd = true;
		}
		
		if(ReklamyManaga.instance && ReklamyManaga.instance.BannerAllowed())
		{
			// The banner is hidden and then shown again.
			ReklamyManaga.instance.HideBanner();
			ReklamyManaga.instance.ShowBanner();
		}
		
		++IDAdsManager.launchNo;
	}

	/// <summary>
	/// Raises the ball throw event. It is called when we throw a ball
	/// </summary>
	public void BallThrow() {
		// Starts the 5 s wait that Update needs before deciding on an out-of-balls loss.
		throw_timer = Time.time;
		UpdateGUI();
	}
	
	public void ReloadLevel() {
		// Fades from transparent to opaque, and Update loads reload_target once fade passes 1.
		// Update's win path invokes this by name.
		extraBallDialogVisible = false;
		
		Fader.SetActiveRecursively(true);
		fade = 0f;
		fade_dir = 0.15f;
		
		Color col = Color.white;
		col.a = fade;
		
		Fader.GetComponent<Renderer>().material.SetColor("_Color",col);
	}
	
	public void FadeToAds() {
		// Runs the same fade and load as ReloadLevel, starting from black.
		extraBallDialogVisible = false;

		Fader.SetActiveRecursively(true);
		fade = 0f;
		fade_dir = 0.15f;
		Color col = Color.black;
		col.a = fade; 

		Fader.GetComponent<Renderer>().material.SetColor("_Color",col);
	}
	
	public void RegisterPuszka(GameObject p) {
		// Nothing checks for duplicates, so an object registered twice is scored twice when it
		// falls.
		puszki.Add(p);
		game_on = true;
	}

	public void CreateGoldenPuszka() {
		
	}
	
	public void UpdateGUI() {
		UpdateGUI(true);
	}
	
	void UpdateGUI(bool update_hiscore) {
		// The icon counts down from 5: 5 balls gives 0 and 2 balls gives 3. Above 5 the ID goes
		// negative, and ExtraBallZnaczek shows the extra balls instead.
		BallsText.IconID = 5 - BallsNo_Local;
		
		PointsText.text = ""+Points_Local;
		HighScoreText.text = string.Format(orginal_higscore_text, ""+HighScore_Local);
		
		if(update_hiscore) {
			UpdateRecordToBeat(false);
		}
		
		if(Points_Local == HighScore_Local && HighScore_Local != 0)
			no_hiscore_stap = false;
		
		if(BallsNo_Local > 5) {
			ExtraBallZnaczek.SetActiveRecursively(true);
			// Example: 7 balls shows "2".
			ExtraBallText.text = "" + (BallsNo_Local - 5);
		}
		else {
			ExtraBallZnaczek.SetActiveRecursively(false);
		}
	}
	
	public void UpdateToBeatPhoto(string id, bool show_anim) {
		// An empty id, or no photo, falls back to ToBeatDefaultTexture. When the texture changes,
		// the animation plays if requested and the old texture is destroyed unless it is the
		// default.
		Texture2D oldTexture = (Texture2D)ToBeatAvatar.material.mainTexture;
		Texture2D newTexture = null;

		if(id != string.Empty) {
			newTexture = TGameCenterWrapper.singleton.GetPlayerPhoto(id);
		}

		if(newTexture) {
			ToBeatAvatar.material.mainTexture = newTexture;
		} else {
			ToBeatAvatar.material.mainTexture = ToBeatDefaultTexture;
		}
		
		if(ToBeatAvatar.material.mainTexture != oldTexture) {
			// Play animation
			if(ToBeatAvatar.GetComponent<Animation>() && show_anim) {
				ToBeatAvatar.GetComponent<Animation>().Play ();
			}
			
			// Clean up old texture
			if(oldTexture != null && oldTexture != ToBeatDefaultTexture) {
				Destroy(oldTexture);
			}
		}
	}

	/// <summary>
	/// Raises the event retrieve friends to beat finished event.
	/// </summary>
	/// <param name="category">Category.</param>
	/// <param name="friends">Friends.</param>
	private void EvRetrieveFriendsToBeatFinished(string category, List<TGameCenterWrapper.GCFriend> friends) {
		// The arguments are ignored, and the refresh runs one scaled second later through Invoke
		// by name.
		Invoke("RefreshRecordToBeat", 1f);
	}

	/// <summary>
	/// Refreshs the record to beat.
	/// </summary>
	private void RefreshRecordToBeat() {
		UpdateRecordToBeat(false);
	}

	/// <summary>
	/// Updates the record to beat.
	/// </summary>
	/// <param name="force">If set to <c>true</c> force.</param>
	public void UpdateRecordToBeat(bool force) {
		UpdateRecordToBeat(force, true);
	}
	
	/// <summary>
	/// Updates the record to beat.
	/// </summary>
	/// <param name="force">If set to <c>true</c> force.</param>
	public void UpdateRecordToBeat(bool force, bool show_anim) {
		// Does nothing while the to-beat text is hidden. When no friend qualifies, the player's
		// own alias and the value are shown. The photo and EventNewPlayerToBeat update only when
		// the id changes or force is set.
		if (ToBeatText.gameObject.active) {
			TGameCenterWrapper.GCFriend oldToBeat = ToBeat;

			int valueToBeat = Mathf.Max(Points_Local, HighScore_Local);
			ToBeat = TGameCenterWrapper.singleton.GetFriendToBeat(valueToBeat);

			string userId = string.Empty;
			if (ToBeat != null) {
				ToBeatText.text = string.Format(orginal_tobeat_text, ToBeat._Value.ToString(), ToBeat._Alias);
				userId = ToBeat._Id;
			} else {
				ToBeatText.text = string.Format(orginal_tobeat_text, valueToBeat.ToString(), TGameCenterWrapper.GetPlayerAlias());
				userId = TGameCenterWrapper.GetPlayerIdentifier();
			}

			// Update player photo if we are comparing with different player
			if (ToBeatPrevID != userId || force) {
				ToBeatPrevID = userId;
				UpdateToBeatPhoto(userId, show_anim);
				
				if(EventNewPlayerToBeat != null) {
					EventNewPlayerToBeat(string.Empty);
				}
			}
		}
	}
	
	public void KillSounds()
	{
		// Stops every AudioSource in the scene, including the applause sources.
		Object[] p = Object.FindObjectsOfType(typeof(AudioSource));
		for(int i=0;i!=p.Length;i++)
		{
			((AudioSource)p[i]).Stop();
		}
	}
	
	// Events
	
	private void OnLevelEndWon() {
		// Runs before Update adds the winning ball, so 0 means the level was cleared with the last
		// ball.
		if(BallsNo_Local == 0)
			TGameCenterWrapper.singleton.AwardAchievement("E02");
		
		// The thresholds 1, 3, 4 and 5 match only on exact equality, so each award fires once per
		// streak.
		if(balls_used <= 1) {
			AchievementsStrikesNo+=1;
			
			int s = AchievementsStrikesNo;
			
			if(s == 1) // 1 z rzędu
				TGameCenterWrapper.singleton.AwardAchievement("E01");
			if(s == 3)
				TGameCenterWrapper.singleton.AwardAchievement("E04");
			if(s == 4)
				TGameCenterWrapper.singleton.AwardAchievement("M08");
			if(s == 5)
				TGameCenterWrapper.singleton.AwardAchievement("H03");
		}
		else
			AchievementsStrikesNo = 0;
	}
	
	private void OnLevelEndLost() {
		// Any loss ends the streak.
		AchievementsStrikesNo = 0;
	}

	private void EvRewardedAdDidFinish(int nRewardedBalls) {
		// nRewardedBalls is ignored, and this method adds no ball. Clearing block and the dialog
		// flag resumes Update, and extraBallAvailable false stops the offer from repeating.
		UnregisterAdEvents();
		
		LastBallTexture = ExtraBallTexture;
		
		extraBallAvailable = false;
		tryAgain = false;
		block = false;
		extraBallDialogVisible = false;
		
		if(GameStatus.instance.LightCtrl != null) { 
			GameStatus.instance.LightCtrl.ResetAnim ();
		}
		
		ContinueButton cb = this.ContinueButton.GetComponent<ContinueButton>();
		
		if(cb)
		cb.ResetButtons(true);
		
		if(EventExtraBall != null) {
			EventExtraBall();
		}

		if(ExtraBallCreatedSfx)
			audio.PlayOneShot(ExtraBallCreatedSfx);
	}

	private void EvRewardedAdDidSkipped() {
		// A skip uses up the offer.
		extraBallAvailable = false;
		UnregisterAdEvents();
		
		GameOver();
	}
	
	private void EvRewardedAdDidFailed() {
		// A failure leaves extraBallAvailable unchanged, so the offer can appear again.
		UnregisterAdEvents();
		
		GameOver();
	}

	/// <summary>
	/// Registers the ad events.
	/// </summary>
	private void RegisterAdEvents() {
		// Every handler and OnDestroy call UnregisterAdEvents, so subscriptions do not stack
		// across offers.
		IDRewardedAdsManager.EventRewardedAdDidFinish += EvRewardedAdDidFinish;
		IDRewardedAdsManager.EventRewardedAdDidSkipped += EvRewardedAdDidSkipped;
		IDRewardedAdsManager.EventRewardedAdDidFailed += EvRewardedAdDidFailed;
	}

	/// <summary>
	/// Unregisters the ad events.
	/// </summary>
	private void UnregisterAdEvents() {
		IDRewardedAdsManager.EventRewardedAdDidFinish -= EvRewardedAdDidFinish;
		IDRewardedAdsManager.EventRewardedAdDidSkipped -= EvRewardedAdDidSkipped;
		IDRewardedAdsManager.EventRewardedAdDidFailed -= EvRewardedAdDidFailed;
	}
	

	/// <summary>
	/// Calls to Log are removed unless ENABLE_LOGS is defined.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	void Log(string message) {
		Debug.Log(message);
	}
}
