/*
 * Client contract for starting the mobile ads SDK with an application id.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}
