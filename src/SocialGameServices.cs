/*
 * A singleton component that forwards every social call to one plugin. Awake always creates the
 * Google Play Games plugin. Init has to be called before sign-in or any report so that these calls
 * reach Play Games.
 */
using System;
using Assets.Core.Code.Social.SocialGameServices.Plugins;
using Cydalor.Core;
using Cydalor.Core.UI;

public class SocialGameServices : SingletonBehaviour<SocialGameServices>
{
    private SocialGameServicesPlugin mPlugin;

    protected override void Awake()
    {
        // The plugin is created here, so every method below needs Awake to have run first.
        mPlugin = new SocialGamesUnityServices();
    }

    public void Init()
    {
        mPlugin.Init();
    }

    public void SignIn(Action<bool> completeOrFailAction, bool silently = false)
    {
        mPlugin.SignIn(completeOrFailAction, silently);
    }

    public void SignOut(Action completeAction)
    {
        mPlugin.SignOut(completeAction);
    }

    public bool IsAvailable()
    {
        return mPlugin.IsAvailable();
    }

    public void ShowLeaderboard(string leaderboardId)
    {
        mPlugin.ShowLeaderboard(leaderboardId);
    }

    public void ShowAchievements()
    {
        mPlugin.ShowAchievements();
    }

    public void ReportScore(string leaderboardId, long score)
    {
        mPlugin.ReportScore(leaderboardId, score);
    }

    public void LogAchievement(string achievementId)
    {
        mPlugin.LogAchievement(achievementId);
    }

    public void LogAchievementProgress(string achievementId, float progress)
    {
        mPlugin.LogAchievementProgress(achievementId, progress);
    }
}
