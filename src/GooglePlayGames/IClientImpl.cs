using System;

namespace GooglePlayGames
{
    using BasicApi;
    using GooglePlayGames.Native.PInvoke;

    /// <summary>
    /// Interface for objects used to abstract out the implementation of
    /// calls to the <see cref="PlayGamesClientFactory"/>. Each method
    /// corresponds to a method to create another object or create
    /// a <see cref="PlayGamesPlatform"/>.
    /// </summary>
    internal interface IClientImpl
    {
        TokenClient CreateTokenClient(bool reset);

        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// The stats arrive asynchronously through the callback together with a status code.
        /// apiClientPtr is passed as a raw IntPtr.
        /// </summary>
        void GetPlayerStats(
            IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);
    }
}
