/*
 * Runs a level reward. The player picks one of several boxes; the others play an unselected
 * animation, and the chosen box tweens and unwraps. The current level's reward is then granted and
 * shown, either as oil or as an unlocked character model. Closing offers a reward video first
 * unless one was already watched. OpenRewardedState shows a given reward directly, and an optional
 * close callback runs once when the menu hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Cydalor.Core.Utility;
using Cydalor.Core.Ads;

using Cydalor.Core.Event;
using Cydalor.Core.UI;

public class RewardMenu : UIMenu {
	public List<RewardBox> rewardBoxes = new List<RewardBox>();

	public GameObject boxRoot;

	public tk2dTextMesh rewardName;
	public tk2dTextMesh startPlayingWithText;

	public tk2dSprite rewardTextIcon;
	public tk2dSprite rewardSprite;

	public Tween selectedBoxTween = new Tween();
	public float unwrapAnimDuration = 1f;

	/// <summary>
	/// Starts true, so taps are ignored until OnMenuShow resets it; after the first choice, further
	/// taps are ignored for that showing.
	/// </summary>
	private bool rewardChosen = true;
	[HideInInspector]
	public bool WatchedRewardAd = false;

	public Transform rewardContainer;

	private GameObject spawnedRewardObject;

	private PlayerLevelService playerLevelService;
	private UnlockablesService unlockablesService;

	private PlayerReward unlockedReward;

    private const float kIconBuffer = 0f;
    private System.Action closeCallback = null;

    #region LifeCycle
    override protected void Start() {
		base.Start();

		playerLevelService = GetContext().GetService<PlayerLevelService>();
		unlockablesService = GetContext().GetService<UnlockablesService>();
	}
    #endregion

    #region Callbacks
    public void OnMenuShow() {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("RewardComing");
		rewardChosen = false;

		Handheld.Vibrate();

		if (!WatchedRewardAd) {
			// Preloading on show lets the video load before the close path offers it.
			AdManager.Main.PreloadAd(AdTypes.RewardVideo);
		}
	}

	public void OnMenuHide() {
		if (spawnedRewardObject != null)
			Destroy(spawnedRewardObject);
	}
    #endregion

    #region Events
    public void ChooseReward(tk2dUIItem selectedItem) {
		if(rewardChosen)
        {
			return;
        }

		rewardChosen = true;
		StartCoroutine(_ChooseReward(selectedItem));
	}
    #endregion

    #region Coroutines
    IEnumerator _ChooseReward(tk2dUIItem selectedItem) {
		EnterState("SelectedBox");

		foreach (RewardBox box in rewardBoxes) {
			if (box.gameObject == selectedItem.gameObject)
            {
				continue;
            }
			box.PlayUnselectedAnim();
		}

		// Waits for the selected box's tween and then its unwrap before the reward is fetched.
		yield return StartCoroutine(selectedBoxTween.Play(selectedItem.gameObject).Wait());
		yield return StartCoroutine(selectedItem.GetComponent<RewardBox>().PlayUnwrapAnimation(unwrapAnimDuration));

		PlayerReward reward = playerLevelService.GetRewardForCurrentLevel();

		EnterState("RewardedState");
		SetRewardState(reward);
	}

    IEnumerator RewardStateOpen()
    {
        yield return new WaitForSeconds(0.05f);
        boxRoot.SetActive(false);
    }
    #endregion

    #region Public APIs
    public void CloseRewardMenu() {
		// Until an ad has been watched, closing moves to the ad-offer state instead of hiding.
		if (!WatchedRewardAd) {
			EnterState("RewardAdState");
		}
		else {
			Close();
		}
	}

	public void CloseRewardMenuAndUseReward()
	{
		// Only a character reward is activated; oil was already added when the reward was shown.
		if (unlockedReward.player != null) {
			unlockablesService.ActivatePlayer(unlockedReward.player.Id);
		}

		CloseRewardMenu();
	}

	public void SkipRewardAd() {
		Close();
	}

	public void WatchRewardAd() {
		AdManager.Main.ShowAd(
            AdTypes.RewardVideo,
            null,
            (bool rewardReceived, Dictionary<string, object> rewardParams) =>
            {
                Close();
            },
            () =>
            {
                MessageMenu.Main.ShowMessage("Ads Unavailable", "There currently are no reward ads\navailable to watch.\nPlease check back later.", "Ok", null, () =>
                {
					Close();
                    MessageMenu.Main.HideMessage();
                },
                null);
            },
            (Dictionary<string, object> rewardParams) =>
            {
                // Only this callback marks the ad as watched; the others just close.
                WatchedRewardAd = true;
                Close();
            },
            new Dictionary<string, object>());
	}

	private void Close() {
		UIManager.Main.HideMenu<RewardMenu>();

		// The menu hides before the callback runs, and the callback is cleared so it runs once.
		if (closeCallback != null)
        {
			closeCallback();
        }

		closeCallback = null;
	}
    #endregion


    public void OpenRewardedState(PlayerReward reward, System.Action closeCallback = null) {

		// Services are fetched in Start, and calling it here covers a call made before Start has
		// run.
		if(playerLevelService == null)
        {
			Start();
        }

		this.closeCallback = closeCallback;


		UIManager.Main.ShowMenu<RewardMenu>();
		// Marked as watched so that closing hides the menu directly instead of offering the ad.
		WatchedRewardAd = true;
		unlockedReward = reward;
		EnterState("RewardedState");
		SetRewardState(reward);
		// Hides the box row shortly afterwards, since this path makes no box choice.
		StartCoroutine(RewardStateOpen());
	}

	private void SetRewardState(PlayerReward reward) {
		// The reward is granted here: a character is unlocked or oil is added as soon as it is
		// shown.
		unlockedReward = reward;

		PlayerLevelRequirements nextRequirements = playerLevelService.GetNextLevelRequirements();
		string rewardText = reward.amount.ToString();
		if (reward.type != PlayerReward.RewardType.Oil) {
			// The template's "{name}" is replaced by the character name; with the default
			// template, the label is just the name.
			rewardText = AppConfig.Get<string>("Gameplay.PlayerRewardLabel", "{name}");
			rewardText = rewardText.Replace("{name}", reward.player.Name);
			string format = LocalizationText.GetText("RewardUIPlayWith");
			startPlayingWithText.text = string.Format(format, reward.player.Name);
			rewardSprite.gameObject.SetActive(false);

			spawnedRewardObject = Instantiate(reward.player.Prefab, rewardContainer.position, rewardContainer.rotation);
			spawnedRewardObject.transform.parent = rewardContainer;

			Renderer[] spawnedRenderers = spawnedRewardObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in spawnedRenderers) {
				// Puts the model on the Controls sorting layer, so it sorts there rather than on
				// its prefab's layer.
				r.sortingLayerName = "Controls";
			}
			unlockablesService.UnlockPlayer(reward.player.Id);
			EnterState("UnlockedPlayer");
		}
		else {
			rewardSprite.gameObject.SetActive(true);
			playerLevelService.AddOil(reward.amount);
			EnterState("UnlockedOil");
		}

		rewardName.text = rewardText;

		if (reward.type == PlayerReward.RewardType.Oil) {
			rewardTextIcon.gameObject.SetActive(true);

			Bounds textBounds = rewardName.GetEstimatedMeshBoundsForString(rewardText);
            Vector3 iconPos = rewardTextIcon.transform.position;
            // Sets the icon centre to text centre plus text half-width plus icon half-width. For
            // example, text centre 0, extents 1.2 and icon extents 0.3 give an icon centre of 1.5,
            // with its left edge at 1.2.
            iconPos.x = textBounds.center.x + textBounds.extents.x + rewardTextIcon.GetBounds().extents.x;
			rewardTextIcon.transform.position = iconPos;
		}
		else {
			rewardTextIcon.gameObject.SetActive(false);
		}
	}
}
