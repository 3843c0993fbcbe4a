using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// This interface exposes the PUBLIC ICustomNativeTemplateAd supported methods
    /// for Android, IOS and Editor player platforms.
    /// Use the platform specific class instances (instead of this interface),
    /// to access additional platform specific behavioural methods.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Returns the template ID of this ad.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Returns the image associated with the asset named key as a byte array.
        /// Can return null for assets that are not of type image.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Returns a list of available asset names in this custom native ad.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Returns the string asset for the corresponding key.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Performs a click action on the asset.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression for this ad.
        /// </summary>
        void RecordImpression();
    }
}
