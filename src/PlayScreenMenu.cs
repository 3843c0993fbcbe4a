/*
 * Title-screen menu. It starts a game or the tutorial by hiding itself and settings and then
 * dispatching an event. It also toggles a persisted mute flag, opens leaderboards, achievements,
 * review, settings and the store, restores purchases, and asks before quitting on Escape.
 */
using UnityEngine;
using Cydalor.Core.UI;
using Cydalor.Core.Ads;

public class PlayScreenMenu : UIMenu {
	public tk2dSprite muteButtonSprite;

	public void PlayGame() {
		// Play is ignored until the boot ad has been displayed.
		if (GameplayService.bootAdDisplayed) {
			UIManager.Main.HideMenu<SettingsMenu>();
			UIManager.Main.HideMenu<PlayScreenMenu>();

			GetContext().GetEventDispatcher().DispatchEvent(new PlayButtonPressedEvent());
		}
	}

	public void ShowTutorial()
	{
		UIManager.Main.HideMenu<SettingsMenu>();
		UIManager.Main.HideMenu<PlayScreenMenu>();
		// The tutorial starts through a restart event with the main menu suppressed, not through
		// the play event.
		GetContext().GetEventDispatcher().DispatchEvent(new RestartGameEvent{showMainMenu = false, tutorialMode = true});
	}

	public void OnMenuShow() {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("MenuShow");
		SetMuteButtonState();
	}

	public void OnMenuHide() {
		UIManager.Main.HideMenu<SettingsMenu>();
		DarkTonic.MasterAudio.MasterAudio.PlaySound("MenuHide");
	}

	public void MuteGame() {
		bool muted = PlayerConfig.Get<bool>("Muted", false);

		// The flag is saved before SetMuteButtonState reads it back, so audio and icon follow the
		// stored value.
		PlayerConfig.Set<bool>("Muted", !muted);

		SetMuteButtonState();
	}

	void SetMuteButtonState() {
		// Also runs on each show, reapplying the saved flag to audio and icon.
		if (PlayerConfig.Get<bool>("Muted", false)) {
			DarkTonic.MasterAudio.MasterAudio.MuteEverything();
			muteButtonSprite.SetSprite(muteButtonSprite.GetSpriteIdByName("SoundOff"));
		}
		else {
			DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
			muteButtonSprite.SetSprite(muteButtonSprite.GetSpriteIdByName("SoundOn"));
		}
	}

	public void ShowLeaderboard() {
		string mainLeaderboardId = AppConfig.Get<string>("App.MainLeaderboardIDAndroid");

		// With no configured ID nothing happens; a failed sign-in shows nothing.
		if (mainLeaderboardId != null) {
			if (!SocialGameServices.Main.IsAvailable()) {
				SocialGameServices.Main.SignIn((bool status) => {
					if (status)
						SocialGameServices.Main.ShowLeaderboard(mainLeaderboardId);
				});
			}
			else
				SocialGameServices.Main.ShowLeaderboard(mainLeaderboardId);
		}
	}

	public void ShowAchievements() {
		if (!SocialGameServices.Main.IsAvailable()) {
			SocialGameServices.Main.SignIn((bool status) => {
				if (status)
					SocialGameServices.Main.ShowAchievements();
			});
		}
		else
			SocialGameServices.Main.ShowAchievements();
	}

	public void RestorePurchases() {
		// The message texts are read before the request so that both callbacks can use them.
		string purchaseRestoredMessageTitle = AppConfig.Get<string>("Store.PurchasesRestoredMessageTitle");
		string purchaseRestoredMessage = AppConfig.Get<string>("Store.PurchasesRestoredMessage");
		string purchaseRestoreFailedMessageTitle = AppConfig.Get<string>("Store.PurchaseRestoreFailedMessageTitle");
		string purchaseRestoreFailedMessage = AppConfig.Get<string>("Store.PurchaseRestoreFailedMessage");

		Platform.Main.ShowActivitySpinner();

		// Both outcomes hide the spinner before showing their message.
		PurchaseManager.Main.RestorePurchases(() => {
			Platform.Main.HideActivitySpinner();
			MessageMenu.Main.ShowMessage(purchaseRestoredMessageTitle, purchaseRestoredMessage);
		}, (string err) => {
			Platform.Main.HideActivitySpinner();
			MessageMenu.Main.ShowMessage(purchaseRestoreFailedMessageTitle, purchaseRestoreFailedMessage);
		});
	}

	public void OpenSettingsMenu() {
		if (UIManager.Main.GetMenu<SettingsMenu>().IsVisible()) {
			UIManager.Main.HideMenu<SettingsMenu>();
		}
		else {
			UIManager.Main.ShowMenu<SettingsMenu>();
		}
	}


    public void RateGame()
    {
        Platform.Main.ShowReviewUI();
    }

	public void OpenStore() {
		UIManager.Main.HideMenu<PlayScreenMenu>(() => {
			UIManager.Main.ShowMenu<StoreMenu>();
			// OnStoreClosed removes itself, so each store opening reshows this menu once.
			UIManager.Main.GetMenu<StoreMenu>().OnClosed += OnStoreClosed;
		});
	}

	void OnStoreClosed() {
		UIManager.Main.GetMenu<StoreMenu>().OnClosed -= OnStoreClosed;
		UIManager.Main.ShowMenu<PlayScreenMenu>();
	}

	protected override void Update() {
		// Escape, which Unity also reports for the Android back button, opens a yes/no quit
		// prompt; "No" carries no action.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			string title = "Exit";
			string msg = "Are you sure you would like to exit?";
			MNPopup popup = new MNPopup(title, msg);
			popup.AddAction("Yes", () => {
				Application.Quit();
			});
			popup.AddAction("No", null);
			popup.Show();
		}
	}
}
