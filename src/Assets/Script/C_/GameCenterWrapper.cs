/*
 * Wraps the openFeint facade as a persistent singleton for logging in, submitting leaderboard
 * scores and achievements, and opening the dashboard, plus static helpers that store objects as
 * XML strings in PlayerPrefs. Board and achievement keys are mapped to service ids in Awake, and
 * every report or show call does nothing unless the facade is initialized and the user is logged
 * in. A failed checkGCLogged starts a login and raises flags, and OnApplicationPause opens the
 * leaderboards on the next resume and clears them.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
[Serializable]
public class HighScore
{
	public string playerId;
	public string alias;
	public int score;
}
public class GameCenterWrapper : MonoBehaviour
{
	public static GameCenterWrapper instance;
	public bool wasLogging;
	public bool highscores;
	public bool Achievements;
	public OpenFeintFacade openFeint;
	private Hashtable achievements;
	private Hashtable boards;
	private ArrayList cachedAchievements;
	/// <summary>
	/// These hold the best score submitted per board this session. They start at zero and are never
	/// saved.
	/// </summary>
	private int score585194;
	private int score585204;
	private int score661286;

	private void Awake()
	{
		GameCenterWrapper.instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.openFeint = null;
		this.openFeint = new OpenFeintFacade();
		this.achievements = new Hashtable();
		this.achievements.Add("E01", 851012);
		this.achievements.Add("E02", 851022);
		this.achievements.Add("E03", 851032);
		this.achievements.Add("E04", 851042);
		this.achievements.Add("E05", 851052);
		this.achievements.Add("E06", 851062);
		this.achievements.Add("M06", 851072);
		this.achievements.Add("M08", 851082);
		this.achievements.Add("H03", 851092);
		this.cachedAchievements = new ArrayList();
		this.boards = new Hashtable();
		this.boards.Add("barlocation", "585194");
		this.boards.Add("winterlocation", "585204");
		this.boards.Add("canknocked", "661286");
	}

	public bool isAvailableAndAuthenticated()
	{
		return this.openFeint != null && (this.openFeint.isInitialized() && this.openFeint.isUserLoggedIn());
	}

	public bool checkGCLogged()
	{
		bool result = false;
		if (GameCenterWrapper.instance != null && GameCenterWrapper.instance.isAvailable())
		{
			if (GameCenterWrapper.instance.isAvailableAndAuthenticated())
			{
				result = true;
			}
			else
			{
				GameCenterWrapper.instance.highscores = true;
				GameCenterWrapper.instance.wasLogging = true;
				// isAvailable already required initialization, so login takes its Login branch
				// here, and the caller still gets false.
				GameCenterWrapper.instance.login();
			}
		}
		else
		{
		}
		return result;
	}

	public void reportScore(int score, string boardName)
	{
		if (this.openFeint.isInitialized() && this.openFeint.isUserLoggedIn())
		{
			string text = (string)this.boards[boardName];
			bool flag = false;
			// Only a strict improvement is submitted: with a best of 120, reporting 100 sends
			// nothing and 150 sends and stores 150. An unknown board name gives null text, which
			// matches no branch.
			if (text == "585194")
			{
				if (score > this.score585194)
				{
					this.score585194 = score;
					flag = true;
				}
			}
			else if (text == "585204")
			{
				if (score > this.score585204)
				{
					this.score585204 = score;
					flag = true;
				}
			}
			else if (text == "661286" && score > this.score661286)
			{
				this.score661286 = score;
				flag = true;
			}
			if (flag)
			{
				this.openFeint.SubmitScore(text, score);
			}
		}
	}

	public void reportAchievement(string name)
	{
		if (this.openFeint.isInitialized() && this.openFeint.isUserLoggedIn())
		{
			int num = (int)this.achievements[name];
			// Each achievement id is sent at most once per session.
			foreach (int num2 in this.cachedAchievements)
			{
				if (num2 == num)
				{
					return;
				}
			}
			this.cachedAchievements.Add(num);
			this.openFeint.SubmitAchievement(num);
		}
	}

	public void reportAchievement(string name, float percent)
	{
	}

	public void showLeaderboards()
	{
		if (this.openFeint.isInitialized() && this.openFeint.isUserLoggedIn())
		{
			this.openFeint.OpenDashboard();
		}
	}

	/// <summary>
	/// Opens the same dashboard as showLeaderboards.
	/// </summary>
	public void showAchievements()
	{
		if (this.openFeint.isInitialized() && this.openFeint.isUserLoggedIn())
		{
			this.openFeint.OpenDashboard();
		}
	}

	public void challengeFriends(int score, int context, string boardName, string message)
	{
	}

	public void retrieveFriends()
	{
	}

	public void ResetHiscores()
	{
	}

	public void retrieveScores()
	{
	}

	public void getAchievements()
	{
	}

	public void login()
	{
		if (this.openFeint != null)
		{
			// The first call only initializes, and logging in takes a later call once
			// isInitialized is true.
			if (!this.openFeint.isInitialized())
			{
				this.openFeint.Init("Can Knockdown", "YOUR_PRODUCT_KEY", "YOUR_PRODUCT_SECRET", "YOUR_APP_ID", 1);
			}
			else
			{
				this.openFeint.Login();
			}
		}
	}

	public bool isAvailable()
	{
		return this.openFeint != null && this.openFeint.isInitialized();
	}

	private void OnApplicationPause(bool aPause)
	{
		if (!aPause)
		{
			if (this.highscores && this.wasLogging)
			{
				this.showLeaderboards();
				this.highscores = false;
				this.Achievements = false;
				this.wasLogging = false;
			}
			// This cannot fire after the leaderboard branch, since that branch cleared wasLogging.
			if (this.Achievements && this.wasLogging)
			{
				this.showAchievements();
				this.highscores = false;
				this.Achievements = false;
				this.wasLogging = false;
			}
			// Every resume clears all three flags, so a pending request is acted on only at the
			// first resume.
			this.highscores = false;
			this.Achievements = false;
			this.wasLogging = false;
		}
		else if (this.isAvailableAndAuthenticated())
		{
			this.highscores = false;
			this.Achievements = false;
			this.wasLogging = false;
		}
	}

	public static object GetObject(string name, Type type)
	{
		string @string = PlayerPrefs.GetString(name, string.Empty);
		// A missing key and a stored null both read back as empty and give null.
		if (@string == string.Empty)
		{
			return null;
		}
		XmlSerializer xmlSerializer = new XmlSerializer(type);
		object result = null;
		using (StringReader stringReader = new StringReader(@string))
		{
			result = xmlSerializer.Deserialize(stringReader);
		}
		return result;
	}

	public static void SetObject(string name, object value)
	{
		string text = string.Empty;
		if (value != null)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(value.GetType());
			using (MemoryStream memoryStream = new MemoryStream())
			{
				xmlSerializer.Serialize(memoryStream, value);
				text = Encoding.UTF8.GetString(memoryStream.ToArray());
				// Drops anything before the first '<', such as a byte-order mark the serializer
				// writes. With no '<' the index is -1 and nothing is removed.
				int num = text.IndexOfAny(new char[]
				{
					'<'
				});
				if (num > 0)
				{
					text = text.Remove(0, num);
				}
			}
		}
		PlayerPrefs.SetString(name, text);
	}
}
