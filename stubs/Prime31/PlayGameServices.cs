// Stand-in for the Prime31 Google Play Game Services plug-in (Android): sign-in, leaderboards, achievements.
// Not Prime31's code. The "service" is kept in memory: scores per leaderboard and player, unlocked achievements.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum GPGLeaderboardTimeScope
	{
		Today = 1,
		ThisWeek = 2,
		AllTime = 3
	}

	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
		public string avatarUrl;
	}

	public class GPGScore
	{
		public string playerId;
		public string displayName;
		public string avatarUrl;
		public long rank;
		public long value;
	}

	public static class PlayGameServices
	{
		const int MaxResults = 25;

		// Host-facing state (set back to these defaults when the host resets the engine).
		public static List<GPGPlayerInfo> otherPlayers;                            // other players, in the local player's circles
		public static Dictionary<string, Dictionary<string, long>> leaderboardScores; // leaderboard id -> player id -> best score
		public static HashSet<string> unlockedAchievements;
		public static string lastShown;                                           // "leaderboards", "leaderboard:<id>" or "achievements"

		static GPGPlayerInfo localPlayer;                                          // the device's account
		static bool signedIn;

		static PlayGameServices()
		{
			reset();
			Host.Resetting += reset;
		}

		static void reset()
		{
			// The local player is always this fixed account in this stub, unlike the service,
			// which gives the id and name of the Google account that signed in.
			localPlayer = new GPGPlayerInfo { playerId = "G:1000000001", name = "Player", avatarUrl = string.Empty };
			otherPlayers = new List<GPGPlayerInfo>();
			leaderboardScores = new Dictionary<string, Dictionary<string, long>>();
			unlockedAchievements = new HashSet<string>();
			lastShown = null;
			signedIn = false;
		}

		static bool online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		/// <summary>
		/// Every argument is ignored and nothing is configured here, unlike the plug-in, which sets
		/// up the Play Games client with them.
		/// </summary>
		public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
		{
			Debug.Log("[gpg] init");
		}

		/// <summary>
		/// Sign-in succeeds on the next frame whenever the device is online, with no account picker
		/// or consent screen that the user could cancel, as there would be on a device.
		/// </summary>
		public static void authenticate()
		{
			Host.Post(() =>
			{
				if (!online)
				{
					signedIn = false;
					Debug.Log("[gpg] sign in failed: network error");
					GPGManager.raiseAuthenticationFailed("NETWORK_ERROR: no connection");
					return;
				}
				signedIn = true;
				Debug.Log("[gpg] signed in as " + localPlayer.name);
				GPGManager.raiseAuthenticationSucceeded(localPlayer.playerId);
			});
		}

		public static bool isSignedIn() { return signedIn; }

		public static void signOut()
		{
			if (signedIn)
				Debug.Log("[gpg] signed out");
			signedIn = false;
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			if (!signedIn)
				return null;
			return new GPGPlayerInfo { playerId = localPlayer.playerId, name = localPlayer.name, avatarUrl = localPlayer.avatarUrl };
		}

		// Keeps the player's best score on that leaderboard.
		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			Host.Post(() =>
			{
				if (!signedIn || !online)
				{
					GPGManager.raiseSubmitScoreFailed(leaderboardId, signedIn ? "NETWORK_ERROR: no connection" : "not signed in");
					return;
				}
				Dictionary<string, long> board;
				if (!leaderboardScores.TryGetValue(leaderboardId, out board))
					leaderboardScores[leaderboardId] = board = new Dictionary<string, long>();
				long best;
				bool newBest = !board.TryGetValue(localPlayer.playerId, out best) || score > best;
				if (newBest)
					board[localPlayer.playerId] = score;
				Debug.Log("[gpg] score " + score + " submitted to " + leaderboardId);
				GPGManager.raiseSubmitScoreSucceeded(leaderboardId, new Dictionary<string, object>
				{
					{ "leaderboardId", leaderboardId },
					{ "playerId", localPlayer.playerId },
					{ "score", score },
					{ "newBest", newBest }
				});
			});
		}

		// Scores ranked by value (equal values share a rank). Social: the local player and otherPlayers only.
		// Personal window: the page around the local player, else the top page. Every score counts as all-time.
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
		{
			Host.Post(() =>
			{
				if (!signedIn || !online)
				{
					GPGManager.raiseLoadScoresFailed(leaderboardId, signedIn ? "NETWORK_ERROR: no connection" : "not signed in");
					return;
				}
				var list = new List<GPGScore>();
				Dictionary<string, long> board;
				if (leaderboardScores.TryGetValue(leaderboardId, out board))
				{
					foreach (var entry in board)
					{
						GPGPlayerInfo info = findPlayer(entry.Key);
						if (isSocial && info == null)
							continue;
						list.Add(new GPGScore
						{
							playerId = entry.Key,
							displayName = info != null ? info.name : entry.Key,
							avatarUrl = info != null ? info.avatarUrl : string.Empty,
							value = entry.Value
						});
					}
				}
				list.Sort((a, b) => b.value != a.value ? b.value.CompareTo(a.value) : string.CompareOrdinal(a.playerId, b.playerId));
				for (int i = 0; i < list.Count; ++i)
					list[i].rank = i > 0 && list[i].value == list[i - 1].value ? list[i - 1].rank : i + 1;

				int start = 0;
				int own = list.FindIndex(s => s.playerId == localPlayer.playerId);
				if (personalWindow && own >= 0)
					start = Math.Max(0, Math.Min(own - MaxResults / 2, list.Count - MaxResults));
				if (list.Count > MaxResults)
					list = list.GetRange(start, MaxResults);
				GPGManager.raiseLoadScoresSucceeded(list);
			});
		}

		static GPGPlayerInfo findPlayer(string playerId)
		{
			if (playerId == localPlayer.playerId)
				return localPlayer;
			return otherPlayers.Find(p => p.playerId == playerId);
		}

		// Unlocks are kept offline too, as the service queues them.
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			Host.Post(() =>
			{
				if (!signedIn)
					return;
				bool newlyUnlocked = unlockedAchievements.Add(achievementId);
				if (newlyUnlocked)
					Debug.Log("[gpg] achievement unlocked: " + achievementId);
				GPGManager.raiseUnlockAchievementSucceeded(achievementId, newlyUnlocked);
			});
		}

		public static void showLeaderboard(string leaderboardId) { show("leaderboard:" + leaderboardId); }

		public static void showLeaderboards() { show("leaderboards"); }

		public static void showAchievements() { show("achievements"); }

		static void show(string what)
		{
			if (!signedIn)
			{
				Debug.Log("[gpg] not signed in: " + what + " not shown");
				return;
			}
			lastShown = what;
			Debug.Log("[gpg] showing " + what);
		}
	}

	public class GPGManager : AbstractManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> submitScoreFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;

		static GPGManager()
		{
			Host.Resetting += () =>
			{
				authenticationSucceededEvent = null;
				authenticationFailedEvent = null;
				submitScoreSucceededEvent = null;
				submitScoreFailedEvent = null;
				loadScoresSucceededEvent = null;
				loadScoresFailedEvent = null;
				unlockAchievementSucceededEvent = null;
			};
		}

		internal static void raiseAuthenticationSucceeded(string playerId) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId); }
		internal static void raiseAuthenticationFailed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
		internal static void raiseSubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> data) { if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(leaderboardId, data); }
		internal static void raiseSubmitScoreFailed(string leaderboardId, string error) { if (submitScoreFailedEvent != null) submitScoreFailedEvent(leaderboardId, error); }
		internal static void raiseLoadScoresSucceeded(List<GPGScore> scores) { if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(scores); }
		internal static void raiseLoadScoresFailed(string leaderboardId, string error) { if (loadScoresFailedEvent != null) loadScoresFailedEvent(leaderboardId, error); }
		internal static void raiseUnlockAchievementSucceeded(string achievementId, bool newlyUnlocked) { if (unlockAchievementSucceededEvent != null) unlockAchievementSucceededEvent(achievementId, newlyUnlocked); }
	}
}
