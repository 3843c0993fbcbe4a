namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Collection of leaderboards.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Global public leaderboard.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Social leaderboard only for friends.
        /// </summary>
        Social = 2
    }
}
