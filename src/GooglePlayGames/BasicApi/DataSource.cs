namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source for getting the profile image.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from cache and then read from network.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Read from network only. Takes longer, but guarantees the most up-to-date data.
        /// </summary>
        ReadNetworkOnly = 1
    }
}
