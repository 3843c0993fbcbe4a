/*
 * Progression event states for analytics: Start, Complete or Fail, plus Undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus {
        Undefined,
        Start,
        Complete,
        Fail
    }
}
