/*
 * An editor implementation that only logs. Sign-in reports success at once, IsAvailable is always
 * true, and the leaderboard appears as a MessageMenu box, so the social calls can run with no
 * platform present.
 */
using System;
using Cydalor.Core;
using Cydalor.Core.UI;
using UnityEngine;

public class SocialGameServicesPluginEditor : SocialGameServicesPlugin
{
    public override void Init()
    {
        Logger.Log("Initializing SocialGameServicesEditor");
    }

    public override void SignIn(Action<bool> signInCompleteOrFailed, bool silently)
    {
        Logger.Log("Signing in to social game services");
        // Calls back synchronously, before SignIn returns.
        signInCompleteOrFailed(true);
    }

    public override void SignOut(Action completeCallback)
    {
        Logger.Log("Signing out of social game services");
        completeCallback();
    }

    public override bool IsAvailable()
    {
        return true;
    }

    public override void ShowLeaderboard(string leaderboardId)
    {
		// Needs MessageMenu.Main, which is set when a MessageMenu runs Awake.
		MessageMenu.Main.ShowMessage("Mock Leaderboard: '" + leaderboardId + "'", "Leaderboard Will Be Shown Here");
	}

    public override void LogAchievement(string achievementId)
    {
		Debug.Log("LOG ACHIEVEMENT: " + achievementId);
	}
	
    public override void LogAchievementProgress(string achievementId, float progress)
    {
		Debug.Log("LOG ACHIEVEMENT PROGRESS: " + achievementId + "(" + progress + ")");
	}


    public override void ShowAchievements()
    {
		Debug.Log("SHOW ACHIEVEMENTs");
	}

    public override void ReportScore(string leaderboardId, long score)
    {
        Logger.Log("Reporting score for leaderboard: " + leaderboardId + " [" + score + "]");
    }
}
