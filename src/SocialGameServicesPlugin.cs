/*
 * The abstract contract for social game back ends. The Play Games plugin and the editor plugin
 * implement it, and SocialGameServices calls it.
 */
using System;

public abstract class SocialGameServicesPlugin
{
    public abstract void Init();

    /// <summary>
    /// Implementations report the result through the callback, true on success.
    /// </summary>
    public abstract void SignIn(Action<bool> signInCompleteOrFailed, bool silently);

    public abstract void SignOut(Action completeCallback);

    public abstract bool IsAvailable();

    public abstract void ShowLeaderboard(string leaderboardId);

    public abstract void ShowAchievements();

    public abstract void ReportScore(string leaderboardId, long score);

    public abstract void LogAchievement(string achievementId);

    /// <summary>
    /// In the Play Games plugin, progress is a fraction that is scaled to a percentage.
    /// </summary>
    public abstract void LogAchievementProgress(string achievementId, float progress);

}
