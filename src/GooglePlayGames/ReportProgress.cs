using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    /// <summary>
    /// Signature to report achievement progress
    /// (incremental is not supported currently).
    /// Declared for extensibility.
    /// </summary>
    /// <param name="id">Identifier of the achievement.</param>
    /// <param name="progress">Percent progress [0.0, 100.0].</param>
    /// <param name="callback">Success or failure callback. </param>
    internal delegate void ReportProgress(
        string id, double progress, System.Action<bool> callback);
}
