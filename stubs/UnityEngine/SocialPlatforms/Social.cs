// Stand-in for the Unity engine (UnityEngine.Social, UnityEngine.SocialPlatforms): the sign-in
// service, plain. The local user signs in at once; reported scores and achievement progress are
// kept (for tests, in Social's public lists) and the leaderboard/achievements "UI" prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}

	/// <summary>The members the game's code reaches through UnityEngine.Social.</summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class PlainLocalUser : ILocalUser
	{
		public string userName { get { return "Player"; } }
		public string id { get { return "local-player"; } }
		public bool authenticated { get; private set; }

		/// <summary>Signs in at once and answers true.</summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Console.WriteLine("[Social] Signed in as " + userName);
			if (callback != null) callback(true);
		}
	}

	public class PlainAchievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
	}

	/// <summary>The default Social.Active: answers at once from what Social kept.</summary>
	public class PlainSocialPlatform : ISocialPlatform
	{
		private readonly PlainLocalUser mUser = new PlainLocalUser();

		public ILocalUser localUser { get { return mUser; } }

		public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(true); }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(true); }

		/// <summary>The best progress reported per achievement.</summary>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] list = Social.ReportedProgress.GroupBy(p => p.Key)
				.Select(g => (IAchievement)new PlainAchievement { id = g.Key, percentCompleted = g.Max(p => p.Value) }).ToArray();
			if (callback != null) callback(list);
		}

		public void ShowLeaderboardUI()
		{
			string boards = string.Join(", ", Social.ReportedScores.GroupBy(s => s.Key).Select(g => g.Key + " best " + g.Max(s => s.Value)));
			Console.WriteLine("[Social] Leaderboard: " + (boards.Length > 0 ? boards : "no scores"));
		}

		public void ShowAchievementsUI()
		{
			IAchievement[] list = null;
			LoadAchievements(a => list = a);
			string text = string.Join(", ", list.Select(a => a.id + " " + a.percentCompleted + "%"));
			Console.WriteLine("[Social] Achievements: " + (text.Length > 0 ? text : "none"));
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>Every score reported, in order: (leaderboard id, score). For tests to read.</summary>
		public static readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();
		/// <summary>Every achievement progress reported, in order: (achievement id, percent). For tests to read.</summary>
		public static readonly List<KeyValuePair<string, double>> ReportedProgress = new List<KeyValuePair<string, double>>();

		/// <summary>The platform Social hands on to; a plain one unless another (Play Games) is set.</summary>
		public static ISocialPlatform Active { get; set; } = new PlainSocialPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			ReportedScores.Add(new KeyValuePair<string, long>(board, score));
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			ReportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }

		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
