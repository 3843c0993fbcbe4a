/*
 * Reports every ad operation as successful without any SDK: Init completes at once, every type
 * counts as preloaded and every preload succeeds immediately. A show request reports display and
 * then opens a MessageMenu dialog, whose buttons decide whether the close carries a reward.
 */
using System;
using System.Collections.Generic;
using Cydalor.Core.UI;

namespace Cydalor.Core.Ads
{
public class MockAdProvider : AdProvider
{
	#region AdProvider implementation

	public override void Init()
	{
		initCompleteDelegate(this);
	}

	public override bool IsPreloaded(string adType)
	{
		return true;
	}

	public override void HandleAdPreloadRequest(string preloadRequestToken, string adType, Dictionary<string, object> adRequestParams)
	{
		adPreloadSucceededDelegate(preloadRequestToken);
	}

	public override void HandleAdRequest(string requestToken, string adType, Dictionary<string, object> adRequestParams)
	{
		bool fakeAdSucceeds = true;
		bool rewardAd = true;
		if(!fakeAdSucceeds)
		{
			adUnavailableDelegate(requestToken);
			return;
		}

		adDisplayedDelegate(requestToken);


		string okButtonName = "OK";
		string close2ButtonName = null;
		if(rewardAd)
		{
			okButtonName = "Close";
			close2ButtonName = "Reward";
		}

		// Plain dismissal hides the dialog and then closes with no reward.
		Action okButtonAction = () =>
		{
			MessageMenu.Main.HideMessage(() =>
			{
				adClosedDelegate(requestToken, false, null);
			});
		};
		Action close2ButtonAction = null;
		if(rewardAd)
		{
			// The Reward button reports the reward before hiding the dialog. Close is reported
			// only after HideMessage calls back, with rewarded set to true.
			close2ButtonAction = () => {
				adRewardReceievedDelegate(requestToken,adRequestParams);
				MessageMenu.Main.HideMessage(() =>
				{
					adClosedDelegate(requestToken, true, null);
				});
			};
		}

		MessageMenu.Main.ShowMessage(
			String.Format("Mock Ad Type: '{0}' [{1}]", adType, ProviderKey), requestToken,
			okButtonName, close2ButtonName,
			okButtonAction, close2ButtonAction
		);
	}
	#endregion
}
}
