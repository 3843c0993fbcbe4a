/*
 * Game-over screen. On show it fills in the current, best-today and best-ever scores, plays a
 * sound, and schedules the playlists to fade back up after one second. It also shows or hides the
 * disable-ads button from the AdsEnabled player setting and hides it on AdsDisabledEvent while
 * enabled. Restart and main menu (also Escape) both hide this menu and dispatch a RestartGameEvent
 * that differs only in showMainMenu. Other buttons open the leaderboard, signing in first if
 * needed, or share a localized message with the score.
 */
using Cydalor.Core.Ads;
using UnityEngine;
using Cydalor.Core;
using Cydalor.Core.UI;
using Cydalor.Core.Event;

using DarkTonic.MasterAudio;

/// <summary>
/// Dispatched by this menu with showMainMenu true from the main-menu path and false from restart.
/// </summary>
public class RestartGameEvent : EventHelper<RestartGameEvent> {
    public bool tutorialMode;
    public bool showMainMenu;
}

public class GameOverMenu : UIMenu {

	public tk2dTextMesh scoreText;
	public tk2dTextMesh bestTodayText;
	public tk2dTextMesh bestEverText;

	public ThemeSelector themeSelector;

	private EventHandle<AdsDisabledEvent> adsDisabledHandle;

	/// <summary>
	/// Subscribing on enable and unsubscribing on disable means a hidden menu gets no
	/// AdsDisabledEvent and each handle is released.
	/// </summary>
	void OnEnable()
	{
		adsDisabledHandle = GetContext().GetEventDispatcher().Subscribe<AdsDisabledEvent>(OnAdsDisabled);
	}

	void OnDisable()
	{
		GetContext().GetEventDispatcher().Unsubscribe<AdsDisabledEvent>(adsDisabledHandle);
	}

	public void OnMenuShow()
	{
		scoreText.text = Score.Current.ToString();
		bestTodayText.text = Score.BestToday.ToString();
		bestEverText.text = Score.BestEver.ToString();
 
		MasterAudio.PlaySound("MenuShow");
		Invoke("FadePlaylistBackIn", 1f);

        // Ads count as enabled when the setting has never been stored.
        if (!PlayerConfig.Get<bool>("AdsEnabled", true))
        {
            EnterState("HideDisableAdsButton", false);
        }
        else
        {
            EnterState("ShowDisableAdsButton", false);
        }
	}

	void FadePlaylistBackIn()
	{
		MasterAudio.FadeAllPlaylistsToVolume(1f, 3f);
	}

	public void OnMenuHide()
	{
		MasterAudio.PlaySound("MenuHide");
		
		UIManager.Main.HideMenu<StorePromoMenu>();
		UIManager.Main.HideMenu<RatePromoMenu>();
	}

	public void OnAdsDisabled(AdsDisabledEvent evt)
	{
		EnterState("HideDisableAdsButton", false);
	}

    public void GoToMainMenu()
    {
        UIManager.Main.HideMenu<GameOverMenu>();
        GetContext().GetEventDispatcher().DispatchEvent<RestartGameEvent>(new RestartGameEvent()
            {
                showMainMenu = true
            });
    }

	public void ShowLeaderboard()
	{
        // Without a configured leaderboard ID the button does nothing.
        string leaderboardId = AppConfig.Get<string>("App.MainLeaderboardIDAndroid", null);
        if (leaderboardId != null)
        {
            if (!SingletonBehaviour<SocialGameServices>.Main.IsAvailable())
            {
                // The leaderboard opens only if sign-in reports success.
                SingletonBehaviour<SocialGameServices>.Main.SignIn(delegate(bool status) {
                    if (status)
                    {
                        SingletonBehaviour<SocialGameServices>.Main.ShowLeaderboard(leaderboardId);
                    }
                }, false);
            }
            else
            {
                SingletonBehaviour<SocialGameServices>.Main.ShowLeaderboard(leaderboardId);
            }

        }
	}

    public void MoreGames()
    {
    }

	public void ShareGame()
	{
        string message = AppConfig.Get<string>("Gameplay.ShareMessageAndroid", "Placeholder Share Message");
        // The config value may be a localization key; when the lookup returns nothing, the raw
        // value is used as the message.
        string localized = LocalizationText.GetText(message);
        if (!string.IsNullOrEmpty(localized)) {
            message = localized;
        }
        message = message.Replace("{score}", Score.Current.ToString());
        Platform.Main.ShareStatus(message);
	}

	public void RateGame()
	{
        
	}

	public void RestartGame()
	{
		UIManager.Main.HideMenu<GameOverMenu>();

		GetContext().GetEventDispatcher().DispatchEvent<RestartGameEvent>(new RestartGameEvent()
		{
            showMainMenu = false
		});
	}

	protected override void Update()
    {
		if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoToMainMenu();
        }
    }
}
