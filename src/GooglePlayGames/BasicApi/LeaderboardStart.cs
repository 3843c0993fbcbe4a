namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Where to limit scores returned from.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Top scores limit. Shows the top scores list.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Only show scores near the player. Useful to show
        /// "you are here" view.
        /// </summary>
        PlayerCentered = 2
    }
}
