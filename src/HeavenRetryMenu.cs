/*
 * Shows either a retry offer or a sorry notice and holds the caller's callbacks until the menu
 * closes. Retrying requires a preloaded reward video to be shown.
 */
using System;
using System.Collections.Generic;
using Cydalor.Core.Utility;
using Cydalor.Core.Ads;
using Cydalor.Core.UI;
using UnityEngine;


public class HeavenRetryMenu : UIMenu
{
    [SerializeField]
    private GameObject rootRetry;
    [SerializeField]
    private GameObject rootSorry;
    
    private Action retryCallback = null;
    private Action skipCallback = null;
    /// <summary>
    /// True only after ShowRetry; in sorry mode HeavenRetry behaves as a skip.
    /// </summary>
    private bool isRetry = false;

    #region Callbacks
    public void OnMenuShow()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("RewardComing");
    }
    #endregion

    public void ShowSorry(Action callback)
    {
        isRetry = false;
        skipCallback = callback;

        UIManager.Main.ShowMenu<HeavenRetryMenu>();

        rootRetry.SetActive(false);
        rootSorry.SetActive(true);
    }

    public void ShowRetry(Action retry, Action skipped)
    {
        isRetry = true;
        retryCallback = retry;
        skipCallback = skipped;

        UIManager.Main.ShowMenu<HeavenRetryMenu>();

        rootRetry.SetActive(true);
        rootSorry.SetActive(false);
    }

    public void SkipHeavenRetry()
    {
        // The skip callback runs before Close clears both callbacks.
        if (skipCallback != null)
        {
            skipCallback();
        }
        Close();
    }

    public void HeavenRetry()
    {
        if (!isRetry)
        {
            SkipHeavenRetry();
            return;
        }

        AdManager.AdUnavailableDelegate adUnavailableDelegate = () =>
        {
            MessageMenu.Main.ShowMessage("Ads Unavailable", "There currently are no reward ads\navailable to watch.\nPlease check back later.", "Ok", null, () =>
            {
                MessageMenu.Main.HideMessage();
                SkipHeavenRetry();
            },
            null);
        };

        // Without a preloaded reward video, the message appears at once and dismissing it skips.
        if (!AdManager.Main.IsPreloaded(AdTypes.RewardVideo))
        {
            adUnavailableDelegate();
            return;
        }

        // Both callbacks other than the unavailable delegate run the retry callback and close.
        // Because Close nulls the callbacks, a second call only hides the menu again.
        AdManager.Main.ShowAd(
            AdTypes.RewardVideo,
            null,
            (bool rewardReceived, Dictionary<string, object> rewardParams) =>
            {
                if (retryCallback != null)
                {
                    retryCallback();
                }
                Close();
            },
            adUnavailableDelegate,
            (Dictionary<string, object> rewardParams) =>
            {
                if (retryCallback != null)
                {
                    retryCallback();
                }
                Close();
            },
            new Dictionary<string, object>());
    }

    /// <summary>
    /// Clearing the callbacks means each show's callbacks fire at most once.
    /// </summary>
    private void Close()
    {
        UIManager.Main.HideMenu<HeavenRetryMenu>();
        retryCallback = null;
        skipCallback = null;
    }
}
