// Stands in for UnityEngine.Social and its local user: a stand-in player who signs in, whose reported scores and achievements stay in memory, and whose leaderboard and achievements screens are printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalUser s_LocalUser = new LocalUser();

		/// <summary>The best reported score of each leaderboard id.</summary>
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

		/// <summary>The reported progress, 0 to 100, of each achievement id.</summary>
		public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		public static LocalUser localUser
		{
			get { return s_LocalUser; }
		}

		/// <summary>Refused (callback false) while the player is not signed in.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (s_LocalUser.authenticated)
			{
				long best;
				if (!Scores.TryGetValue(board, out best) || score > best)
					Scores[board] = score;
			}
			callback(s_LocalUser.authenticated);
		}

		/// <summary>Refused (callback false) while the player is not signed in.</summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (s_LocalUser.authenticated)
			{
				double current;
				if (!Achievements.TryGetValue(achievementID, out current) || progress > current)
					Achievements[achievementID] = progress;
			}
			callback(s_LocalUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Leaderboards:");
			foreach (KeyValuePair<string, long> score in Scores)
				Debug.Log(string.Format("  {0}: Player {1}", score.Key, score.Value));
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Achievements:");
			foreach (KeyValuePair<string, double> achievement in Achievements)
				Debug.Log(string.Format("  {0}: {1}%{2}", achievement.Key, achievement.Value, achievement.Value >= 100.0 ? " unlocked" : ""));
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The stand-in player, named Player.</summary>
	public class LocalUser
	{
		public bool authenticated { get; private set; }

		/// <summary>The stand-in player always signs in.</summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}
}
