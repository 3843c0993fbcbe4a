/*
 * Offers the player a continue after game over in return for watching a rewarded video ad.
 * ShowContinueChoice stores a success callback and a failure callback, then opens the menu.
 * ContinueGame hides the menu and either shows an "ads unavailable" message, whose button runs the
 * failure callback, or plays the ad. The reward callback only sets a flag. The close callback
 * reads that flag to choose between continuing and failing, then clears both stored callbacks.
 */
using UnityEngine;

using DarkTonic.MasterAudio;
using Cydalor.Core;
using Cydalor.Core.Ads;
using Cydalor.Core.UI;

public class ContinueGameMenu : UIMenu
{
	private System.Action continueCallback;
	private System.Action fail;
	private bool didReceiveReward;

	public void ShowContinueChoice(System.Action callback, System.Action failCallback)
    {
		continueCallback = callback;
		fail = failCallback;
        UIManager.Main.ShowMenu<ContinueGameMenu>();
    }

	public void ContinueGame()
	{
		AdManager.AdUnavailableDelegate adFallback = delegate()
        {
            MessageMenu.Main.ShowMessage("Ads Unavailable", "There currently are no reward ads\navailable to watch.\nPlease check back later.", "Ok", null, 
                    delegate() {
						UIManager.Main.HideMenu<ContinueGameMenu>();
                        MessageMenu.Main.HideMessage();
                        if (fail != null) { 
							fail(); 
						}
                    },
                    null);
        };

		// Reset before each ad so a reward from an earlier ad cannot count; the close callback
		// decides only from what the reward callback sets during this ad.
		didReceiveReward = false;

		UIManager.Main.HideMenu<ContinueGameMenu>();
		// When no reward video is preloaded, the game-over menu is left showing under the message.
		if (!SingletonBehaviour<AdManager>.Main.IsPreloaded(AdTypes.RewardVideo))
        {
			adFallback();
            return;
        }

        UIManager.Main.HideMenu<GameOverMenu>();
        SingletonBehaviour<AdManager>.Main.ShowAd(AdTypes.RewardVideo,
			null,
			delegate(bool received, System.Collections.Generic.Dictionary<string, object> adParams) {
				Logger.Log("Closing continue ad, " + didReceiveReward);
				Logger.Log("Callback, " + continueCallback);
				if (didReceiveReward) {
					if (continueCallback != null) { 
						continueCallback(); 
					}
				} else {
					if (fail != null) { 
						fail(); 
					}
				}
				continueCallback = null;
				fail = null;
	        },
            adFallback,
			delegate(System.Collections.Generic.Dictionary<string, object> adParams) {
				didReceiveReward = true;
			},
			null
		);
	}
}
