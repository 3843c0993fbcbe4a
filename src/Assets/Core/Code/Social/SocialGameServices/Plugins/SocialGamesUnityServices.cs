/*
 * Connects the game to Google Play Games through Unity's social API. Init configures and activates
 * the Play Games platform, which routes the UnityEngine.Social calls in the other methods to it,
 * so Init has to run before sign-in or any report. Achievement calls turn a game-side achievement
 * id into a platform id read from AppConfig. Every report ignores its completion status.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Core.Code.Social.SocialGameServices.Plugins
{
	public class SocialGamesUnityServices : SocialGameServicesPlugin
	{
		public override void Init()
		{
			var config = new PlayGamesClientConfiguration.Builder()
				.EnableSavedGames()
				.Build();

			// InitializeInstance has to come before Activate so that the activated platform uses
			// this configuration.
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
		}

		public override void SignIn(Action<bool> signInCompleteOrFailed, bool silently)
		{
			// On success, an achievement load is started and the callback runs straight after,
			// without waiting for that load to finish; on failure only the callback runs.
			UnityEngine.Social.localUser.Authenticate(success =>
			{
				if (success)
				{
					UnityEngine.Social.LoadAchievements(ProcessAchievements);
				}

				signInCompleteOrFailed(success);
			});
		}

		void ProcessAchievements(IAchievement[] achievements)
		{
		}

		public override void SignOut(Action completeCallback)
		{
			PlayGamesPlatform.Instance.SignOut();

			if (completeCallback != null)
			{
				completeCallback();
			}
		}

		public override bool IsAvailable()
		{
			return UnityEngine.Social.localUser.authenticated;
		}

		public override void ShowLeaderboard(string leaderboardId)
		{
			UnityEngine.Social.ShowLeaderboardUI();
		}

		public override void ShowAchievements()
		{
			UnityEngine.Social.ShowAchievementsUI();
		}

		public override void ReportScore(string leaderboardId, long score)
		{
			UnityEngine.Social.ReportScore(score, leaderboardId, status => { });
		}

		public override void LogAchievement(string achievementId)
		{
			var platform = "AndroidKey";

			// For an id "FirstWin" the config key is "Achievements.FirstWin.AndroidKey", and its
			// value is the id sent to the platform.
			string keyName = string.Format("Achievements.{0}.{1}", achievementId, platform);
			string key = AppConfig.Get<string>(keyName);

			// Reporting 100 percent unlocks the achievement outright.
			UnityEngine.Social.ReportProgress(key, 100, status => { });
		}

		public override void LogAchievementProgress(string achievementId, float progress)
		{
			var platform = "AndroidKey";

			string keyName = string.Format("Achievements.{0}.{1}", achievementId, platform);
			string key = AppConfig.Get<string>(keyName);

			// progress is a fraction: 0.42 becomes 42, 1.5 is clamped to 100 and -0.2 to 0.
			float percent = Mathf.Clamp(100 * progress, 0, 100);

			UnityEngine.Social.ReportProgress(key, percent, status => { });
		}
	}
}
