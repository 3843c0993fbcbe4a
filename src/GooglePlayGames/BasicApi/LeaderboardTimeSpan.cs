namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Defines the timespan of scores for a leaderboard.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Today (daily scores).
        /// </summary>
        Daily = 1,

        /// <summary>
        /// This week (weekly scores).
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// All time scores.
        /// </summary>
        AllTime = 3
    }
}
