// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform, the sign-in SDK): plain.
// Activate makes it Social.Active; it hands everything on to the engine's plain social platform
// (sign-in answers true, reports are kept, the UI prints) and keeps its own signed-in state for SignOut.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private class LocalUser : ILocalUser
		{
			public readonly ILocalUser Inner;
			public bool SignedIn;

			public LocalUser(ILocalUser inner) { Inner = inner; }

			public string userName { get { return Inner.userName; } }
			public string id { get { return Inner.id; } }
			public bool authenticated { get { return SignedIn; } }

			public void Authenticate(Action<bool> callback)
			{
				Inner.Authenticate(ok =>
				{
					SignedIn = ok;
					if (callback != null)
						callback(ok);
				});
			}
		}

		private static PlayGamesPlatform sInstance;

		private readonly ISocialPlatform mInner = new PlainSocialPlatform();
		private readonly LocalUser mUser;

		private PlayGamesPlatform()
		{
			mUser = new LocalUser(mInner.localUser);
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (sInstance == null)
					sInstance = new PlayGamesPlatform();
				return sInstance;
			}
		}

		/// <summary>Starts a fresh platform with this configuration (the stand-in needs none of it).</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			sInstance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void SignOut()
		{
			mUser.SignedIn = false;
			Console.WriteLine("[Social] Signed out");
		}

		public ILocalUser localUser { get { return mUser; } }

		public void ReportScore(long score, string board, Action<bool> callback) { mInner.ReportScore(score, board, callback); }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { mInner.ReportProgress(achievementID, progress, callback); }

		public void LoadAchievements(Action<IAchievement[]> callback) { mInner.LoadAchievements(callback); }

		public void ShowAchievementsUI() { mInner.ShowAchievementsUI(); }

		public void ShowLeaderboardUI() { mInner.ShowLeaderboardUI(); }
	}
}
