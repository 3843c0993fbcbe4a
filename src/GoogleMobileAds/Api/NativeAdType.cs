namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An enum that tells what successfully loaded NativeAd types to preload asset URL images or
    /// video media content (for various formats of Native Advanced Ads) before
    /// <see cref="GoogleMobileAds.Api.NativeAd.OnAdLoaded"/> is triggered. This can be done
    /// to eliminate load delays that would trigger if AdMob loads the images or media content later
    /// due to lazy caching on demand.
    ///
    /// Valid Native Ad types are: CustomTemplate - For various formats of Native Advanced Ads.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A catch all AdLoader flag to indicate that the loader is able to handle any successfully
        /// loaded Native Ad that implements the <see
        /// cref="GoogleMobileAds.common.ICustomNativeTemplateAdClient"/> interface. (Currently all
        /// Native ad types).
        /// </summary>
        CustomTemplate
    }
}
