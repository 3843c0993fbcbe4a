/*
 * Runs the in-game HUD. It mirrors the current, today's best and all-time best scores, pops a
 * floating "perfect" label with particles and sound over a straw, keeps an oil bottle gauge in
 * step with the player's oil, and slides a store button in and out. Score, new-best and oil events
 * are handled only while the component is enabled, while the restart subscription lasts from Start
 * to OnDestroy. The active and inactive store-button slides share one tween handle, so starting
 * either one cancels the other.
 */
using UnityEngine;
using System.Collections;
using Cydalor.Core.UI;
using Cydalor.Core.Event;
using Cydalor.Core.Utility;

public class GameUIMenu : UIMenu {
	
	public tk2dTextMesh scoreText;
	public tk2dTextMesh bestTodayText;
	public tk2dTextMesh bestEverText;
	public tk2dTextMesh perfectHitText;
	public GameObject storeButton;
	public GameObject perfectParticleEffect;
	public string perfectHitAudio;
	public OilBottle oilBottle;

	/// <summary>
	/// These handles let OnDisable remove exactly the subscriptions that OnEnable made; a fresh set
	/// is created on each enable.
	/// </summary>
	private EventHandle<ScoreChangedEvent> scoreChangedHandle;
	private EventHandle<NewBestEvent> newBestHandle;
	private EventHandle<OilConsumedEvent> oilConsumedEvtHandle;
	private EventHandle<RestartGameEvent> restartedEvtHandle;

	/// <summary>
	/// Refreshed on each show from whether locked themes remain; when false, oil updates are
	/// ignored and the bottle is deactivated on entering the inactive state.
	/// </summary>
	private bool showOilBottle = true;

	/// <summary>
	/// Guards the delayed slide-in: EnterGameActiveState clears it, so a pending inactive coroutine
	/// that wakes afterwards does not bring the button back.
	/// </summary>
	private bool enteringGameInactiveState = false;
	private TweenHandle gameInactiveTweenHandle;

	protected override void Start() {
		base.Start();
		restartedEvtHandle = GetContext().GetEventDispatcher().Subscribe<RestartGameEvent>(OnGameRestarted);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		GetContext().GetEventDispatcher().Unsubscribe(restartedEvtHandle);
	}


	private void OnEnable() {
		scoreChangedHandle = GetContext().GetEventDispatcher().Subscribe<ScoreChangedEvent>(OnScoreIncremented);
		newBestHandle = GetContext().GetEventDispatcher().Subscribe<NewBestEvent>(OnNewBest);
		oilConsumedEvtHandle = GetContext().GetEventDispatcher().Subscribe<OilConsumedEvent>(OnOilConsumed);
	}

	private void OnDisable() {
		GetContext().GetEventDispatcher().Unsubscribe(scoreChangedHandle);
		GetContext().GetEventDispatcher().Unsubscribe(newBestHandle);
		GetContext().GetEventDispatcher().Unsubscribe(oilConsumedEvtHandle);
	}

	private void OnMenuShow() {
		scoreText.text = Score.Current.ToString();
		bestTodayText.text = Score.BestToday.ToString();
		bestEverText.text = Score.BestEver.ToString();

		showOilBottle = GetContext().GetService<UnlockablesService>().HasLockedThemes;
		
		if (showOilBottle) {
			PlayerLevelService playerLevelService = GetContext().GetService<PlayerLevelService>();
			oilBottle.SetOilRequirements(playerLevelService.GetNextLevelRequirements().OilRequired, playerLevelService.GetCurrentOilAmount());
		}

		// Re-enters the current inactive state so that its setup is applied again each time the
		// menu is shown.
		if (CurrentState.Equals("GameInactiveState")) {
			EnterState("GameInactiveState");
		}
	}

	private void OnMenuHide() {
		EnterGameActiveState();
	}

	private void OnScoreIncremented(ScoreChangedEvent evt) {
		scoreText.text = Score.Current.ToString();
		
		// A change that leaves the score at zero plays no sound.
		if (Score.Current > 0)
			DarkTonic.MasterAudio.MasterAudio.PlaySound("ScoreMain");

		bestTodayText.text = Score.BestToday.ToString();
		bestEverText.text = Score.BestEver.ToString();
	}

	private void OnNewBest(NewBestEvent evt) {
		EnterState("NewBestState", false);
	}

	public void OnPerfectHit(Straw straw) {
		// Ignored unless this menu is open, so no label, particles or sound appear over other
		// screens.
		if (!UIManager.Main.IsMenuOpen<GameUIMenu>())
			return;

		Bounds strawBounds = straw.GetBounds();
		// Places the label at the bottom centre of the straw's bounds; the two-argument
		// constructor sets z to 0.
		perfectHitText.transform.position = new Vector3(strawBounds.center.x, strawBounds.min.y);


		Instantiate(perfectParticleEffect, perfectHitText.transform.position, Quaternion.identity);
		
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(perfectHitAudio);

		Color tempColor = perfectHitText.color;
		Color originalColor = tempColor;
		// Alpha is forced to 1 because the previous fade leaves the label close to transparent.
		tempColor.a = 1f;
		perfectHitText.color = tempColor;

		perfectHitText.gameObject.SetActive(true);

		Tween.MoveBy(perfectHitText.gameObject, Vector3.up * 0.5f, 1.5f, EaseType.QuadraticOut).OnComplete(() => {
			StartCoroutine(FadePerfectHitOut());
		});
	}


	IEnumerator FadePerfectHitOut() {
		float fadeOutDuration = 0.5f;

		// t falls from 1 at a rate of 1/0.5 per second, so the fade lasts about half a second; at
		// 60 frames per second each frame lowers alpha by about 0.033.
		float t = 1f;
		while (t > 0) {
			Color color = perfectHitText.color;
			color.a = t;
			perfectHitText.color = color;
			t -= (Time.deltaTime / fadeOutDuration);

			yield return null;
		}

		perfectHitText.gameObject.SetActive(false);
    }

	public void OnOilConsumed(OilConsumedEvent evt)
	{
		if(GetContext().GetService<GameplayService>().IsTutorial || !showOilBottle)
		{
			return;
		}

		PlayerLevelService playerLevelService = GetContext().GetService<PlayerLevelService>();
		oilBottle.SetOilRequirements(playerLevelService.GetNextLevelRequirements().OilRequired, playerLevelService.GetCurrentOilAmount());
	}

	public void OpenStore() {
		UIManager.Main.HideMenu<GameUIMenu>(() => {
			UIManager.Main.ShowMenu<StoreMenu>();
			UIManager.Main.GetMenu<StoreMenu>().OnClosed += OnStoreClosed;
		});
	}

	void OnStoreClosed() {
		UIManager.Main.GetMenu<StoreMenu>().OnClosed -= OnStoreClosed;
		UIManager.Main.ShowMenu<GameUIMenu>();
		EnterGameInactiveState();
	}

	void OnGameRestarted(RestartGameEvent evt)
	{
		// Removes the store-close handler after a restart, so a later store close does not reshow
		// this menu through an earlier subscription.
		UIManager.Main.GetMenu<StoreMenu>().OnClosed -= OnStoreClosed;
	}

	public void EnterGameActiveState() {
		if (gameInactiveTweenHandle != null) {
			gameInactiveTweenHandle.Cancel();
		}

		enteringGameInactiveState = false;
		// Slides the store button to local y 10 over half a second.
		gameInactiveTweenHandle = Tween.MoveTo(storeButton, new Vector3(0f, 10f, 0f), 0.5f, EaseType.BackIn, isLocal: true);
	}

	public void EnterGameInactiveState() {
		enteringGameInactiveState = true;
		if (gameInactiveTweenHandle != null) {
			gameInactiveTweenHandle.Cancel();
		}

		StartCoroutine(_EnterGameInactiveState());
	}

	IEnumerator _EnterGameInactiveState() {
		yield return new WaitForSeconds(1f);

		if (enteringGameInactiveState) {
			gameInactiveTweenHandle = Tween.MoveTo(storeButton, new Vector3(0f, 0f, 0f), 1f, EaseType.BackOut, isLocal: true);
		}

		enteringGameInactiveState = false;

		// Bottle visibility is applied after the wait, whether or not the slide ran.
		oilBottle.gameObject.SetActive(showOilBottle);
	}

}
