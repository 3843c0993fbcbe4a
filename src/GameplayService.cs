using Cydalor.Core;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Event = Cydalor.Core.Event;
using UI = Cydalor.Core.UI;
using Ads = Cydalor.Core.Ads;

public class GameplayService : Service<GameplayService> {
	[SerializeField] private Theme theme = Theme.Dirt;
	public Theme Theme {
		get => theme;
		private set {
			theme = value;
			UseOptionalPanners = theme == Theme.Moon;
			PlayerPrefs.SetInt("PlayerThemeChoice", (int)theme);
		}
	}

	public bool IsHeaven { get; protected set; } = false;

	public bool IsHeavenPortalOpen => heavenPortal != null && heavenPortal.gameObject.activeSelf;
	public Portal HeavenPortal => heavenPortal;

	public bool UseOptionalPanners { get; protected set; } = false;

	public Player player;                             // Reference to the player
	public bool IsTutorial;                           // Game mode EnterTutorial/Main game
	private bool TutorialViewed = false;              // Have already shawn the tutorial
	private CheckpointService checkpointService;      // Reference to the checkpoint service
	private Event.EventHandle<PlayButtonPressedEvent> playButtonPressedHandle;    // Handle event receive when player click Play button
	private Event.EventHandle<RestartGameEvent> restartGameEventHandle; // Handle event receive when player restarts the game
	private Event.EventHandle<ScoreChangedEvent> scoreChangedHandle; // Handle event receive when score changes
	private Event.EventHandle<LeveledUpEvent> levelUpEventHandle;

	private bool didLevelUp = false;
	private bool didHeavenReward = false;

	private bool gameActive = false;        // State of the gameplay ( Expanding Straw not yet ) 							
	
	private float lastAdDisplayTime = 0;	// Last time the interstitial add was displayed
	private bool displayedFirstAd = false;  // Flag for detecting first interstitial add show

	private bool strawInOil = false;        // Flag for detecting if the straw did reach the oil
	private int numCavesVisited = 1;     // Number of caves visited ( Nr of times player started gameplay straw scenario )
	private Straw oldStraw = null;          // Reference to old straw measurement indicator
	private bool hasPassedHeaven = false;   // Flag - player reached heaven and passed
	private Portal heavenPortal = null;     // Reference to a heaven portal

	public static event System.Action OnMoveSequence;
	public static event System.Action<Player, int> OnNewCave;

	private Theme nextTheme;
	private bool hasNextTheme = false;
	public static bool bootAdDisplayed = false;

	protected override void Awake() {
		base.Awake();

		Theme = (Theme)PlayerPrefs.GetInt("PlayerThemeChoice", (int)this.theme);

		UpdateTodaysBestScore();
	}

	/// Called before first frame update, allows game set up.
	protected override void Start() {
		base.Start();
		lastAdDisplayTime = Time.time;
		checkpointService = GetContext().GetService<CheckpointService>();
		AwardLegacyPlayerBonus(); // between 1.0 version and 2.0 version, send players legacy prize
		RestartGame();
	}

	/// Subscribe to general game events
	protected override void OnEnable() {
		base.OnEnable();

		// menu
		this.playButtonPressedHandle = GetContext().GetEventDispatcher().Subscribe<PlayButtonPressedEvent>(
			this.OnPlayButtonPressed);

		this.restartGameEventHandle = GetContext().GetEventDispatcher().Subscribe<RestartGameEvent>(
			this.OnRestartGame);

		this.scoreChangedHandle = GetContext().GetEventDispatcher().Subscribe<ScoreChangedEvent>(
			this.OnScoreChanged);

		this.levelUpEventHandle = GetContext().GetEventDispatcher().Subscribe<LeveledUpEvent>(
			this.OnLevelUp);

		// gameplay
		Player.onPlayerMovedDelegate += this.OnPlayerMoved;
	}

	/// Unsubscribe to general game events
	protected override void OnDisable() {
		base.OnDisable();

		// menu
		GetContext().GetEventDispatcher().Unsubscribe(this.playButtonPressedHandle);

		GetContext().GetEventDispatcher().Unsubscribe(restartGameEventHandle);

		GetContext().GetEventDispatcher().Unsubscribe(scoreChangedHandle);

		GetContext().GetEventDispatcher().Unsubscribe(levelUpEventHandle);

		// gameplay
		Player.onPlayerMovedDelegate -= this.OnPlayerMoved;
	}

	private void AwardLegacyPlayerBonus() {
		bool neverRequestedSignIn = PlayerPrefs.GetInt("RequestedUserSignIn", 0) == 0;
		UnlockablesService unlockable = GetContext().GetService<UnlockablesService>();

		bool awardedPlayers = PlayerPrefs.GetInt("LegacyPlayerBonus", 0) == 1;
		if (!neverRequestedSignIn && !awardedPlayers) {
			var playersConfig = AppConfig.Get<Config[]>("Gameplay.Players");
			for (var i = 0; i < 15; i++) {
				var index = 1 + i;
				var playerConfig = playersConfig[index];
				string prefab = playerConfig.Get<string>("Prefab");

				if (prefab == null) continue;
				if (!unlockable.IsPlayerLocked(prefab)) continue;

				unlockable.UnlockPlayer(prefab);
			}

			Logger.Log($"[Legacy Bonus] Awarded characters");
		}

		bool awardedThemes = PlayerPrefs.GetInt("LegacyThemeBonus", 0) == 1;
		if (!neverRequestedSignIn && !awardedThemes) {
			string[] worlds = AppConfig.Get<string[]>("Gameplay.WorldUnlocks");
#if UNITY_ANDROID
			worlds = AppConfig.Get<string[]>("Legacy.Themes_Android");
#endif
			for (var i = 1; i < worlds.Length; i++) {
				var world = worlds[i];
				if (world.Equals("Moon"))
					break;   // Legacy unlock only until Moon which is new
				unlockable.UnlockTheme(world);
			}

			Logger.Log($"[Legacy Bonus] Awarded themes");
		}

		PlayerPrefs.SetInt("LegacyThemeBonus", 1);
		PlayerPrefs.SetInt("LegacyPlayerBonus", 1);
		PlayerPrefs.SetInt("RequestedUserSignIn", 1);
	}

	/// Enter tutorial game mode
	public void EnterTutorial() {
		RestartGame(true, false);
	}

	private void OnLevelUp(LeveledUpEvent evt) {
		didLevelUp = true;
	}

	private void OnPlayButtonPressed(PlayButtonPressedEvent evt) {
		TutorialViewed = PlayerConfig.Get<bool>("TutorialViewed");
		// Don't show the tutorial again
		if (TutorialViewed) {
			if (hasNextTheme && nextTheme != theme) {
				//force return to main menu
				RestartGame(false, false);
			} else {
				StartCoroutine(MoveSequence(0));
			}
			return;
		}

		PlayerConfig.Set<bool>("TutorialViewed", true);
		RestartGame(true, false);

	}

	private void OnRestartGame(RestartGameEvent evt) {
		RestartGame(evt.tutorialMode, evt.showMainMenu);
	}

	/// Restart the game, unlocks unlocks any animation sequences
	private void RestartGame(bool tutorialMode = false, bool showMainMenu = true) {

		// kill dead heaven link
		if (heavenPortal != null)
			Destroy(heavenPortal.gameObject);

		var prefab = Resources.Load<Portal>("Prefabs/Portal");
		if (prefab != null) {
			heavenPortal = Instantiate(prefab);
			heavenPortal.Initialize();
			heavenPortal.Hide();
			heavenPortal.OnPlayerEnter += HeavenPortalEnter;
		}

		IsTutorial = tutorialMode;

		StopAllCoroutines();
		numCavesVisited = 1;

		UI.UIManager.Main.HideMenu<ContinueGameMenu>();
		UI.UIManager.Main.HideMenu<OilHunt2PromoMenu>();
		UI.UIManager.Main.ShowMenu<UI.LoadingMenu>(delegate {
			// Destroy old player
			if (player != null && player.gameObject != null) {
				Destroy(player.gameObject);
			}

			SpawnPlayer();

			OilCave.NumCavesSpawned = 0;

			if (IsTutorial) {
				SetupNextTheme();
			} else {
				SetupNextTheme();
				GetContext().GetService<UnlockablesService>().MarkThemeVisited(Theme);
			}

			foreach (var panner in LevelPanner.AllPanners) {
				panner.IsTutorialMode = tutorialMode;
				panner.Reset(UseOptionalPanners);
			}
			checkpointService.Reset();

			player.CreateStraw();

			MoveToStartingPosition();

			if (!IsTutorial && showMainMenu) {
				System.Action bootAdEnd = delegate {
					bootAdDisplayed = true;
					UI.UIManager.Main.ShowMenu<PlayScreenMenu>();
				};

				if (PlayerConfig.Get<bool>("AdsEnabled", true)) {
					SingletonBehaviour<Ads.AdManager>.Main.ShowAd("Boot", delegate {
						bootAdEnd();
					}, delegate (bool adRewarded, Dictionary<string, object> rewardParams) {
						bootAdEnd();
					}, delegate {
						bootAdEnd();
					}, null, null);
				} else {
					bootAdEnd();
				}
			}
			else {
				StartCoroutine(MoveSequence(1f));
			}

			UI.UIManager.Main.HideMenu<UI.LoadingMenu>();
		});
	}

	private void ContinueGame() {
		lastAdDisplayTime = Time.time;
		UI.UIManager.Main.HideMenu<GameOverMenu>();
		UI.UIManager.Main.ShowMenu<GameUIMenu>();
		UI.UIManager.Main.GetMenu<GameUIMenu>().EnterGameInactiveState();
		RespawnActors();
		StartCoroutine(GameLoop());
	}

	private void RespawnActors() {
		// Respawn Player
		SpawnPlayer(true);

		// Destroy old straw
		if (oldStraw != null) {
			Destroy(oldStraw.gameObject);
		}
	}

	private void MoveToStartingPosition() {
		var checkpointPosition = checkpointService.GetNextCheckpointPosition();
		var diff = checkpointPosition.x - player.transform.position.x;
		StartCoroutine(player.MoveAbsoluteDistance(diff, 0.0f));
	}

	/// Perform start of game animation
	private IEnumerator MoveSequence(float delay = 0.0f) {

		GetContext().GetEventDispatcher().DispatchEvent(new GameStartedEvent());
		if (!IsTutorial) {
            UI.UIManager.Main.ShowMenu<GameUIMenu>();
            UI.UIManager.Main.GetMenu<GameUIMenu>().EnterGameInactiveState();
        } else {
            UI.UIManager.Main.ShowMenu<TutorialMenu>();
        }

		Score.Current = 0;

		if (delay > 0.0f) {
			yield return new WaitForSeconds(delay);
		}

		// Start game
		yield return null;

		numCavesVisited = 1;

		OnMoveSequence?.Invoke();

		yield return StartCoroutine(GameLoop());
	}

	/// Continuously loop the gameplay
	private IEnumerator GameLoop() {

		didLevelUp = false;
		didHeavenReward = false;

		PlayerLevelService playerLevel = GetContext().GetService<PlayerLevelService>();

		SingletonBehaviour<Ads.AdManager>.Main.PreloadAd(Ads.AdTypes.Interstitial);
		SingletonBehaviour<Ads.AdManager>.Main.PreloadAd(Ads.AdTypes.RewardVideo);

		while (true) {
			hasPassedHeaven = false;
			strawInOil = false;
			yield return StartCoroutine(StrawPlayLoop(numCavesVisited));
			if (!strawInOil) break;

			Vector3 playerPos = player.transform.position;
			Vector3 nextCheckpointPos = checkpointService.GetNextCheckpointPosition();
			float moveDistance = nextCheckpointPos.x - playerPos.x;

			numCavesVisited++;
			
			if (IsTutorial) {
                UI.UIManager.Main.GetMenu<TutorialMenu>().ActivateQuitButton();
            } else {
				DistanceMarkerSpawner markerSpawner = DistanceMarkerSpawner.Instance;
				if (markerSpawner != null) {
					markerSpawner.SpawnMarker();
				}
            }
			float moveTime = moveDistance / player.speed;
			yield return StartCoroutine(player.MoveAbsoluteDistance(moveDistance, moveTime));
			while (IsHeaven) {
				yield return null;
			}
		}

		int numGamePlayed = PlayerConfig.Get<int>("NumGamesPlayed", 0);
		PlayerConfig.Set<int>("NumGamesPlayed", numGamePlayed + 1);

		GetContext().GetEventDispatcher().DispatchEvent(new GameEndedEvent());

		DarkTonic.MasterAudio.MasterAudio.PlaySound("Straw_Missed2", 1, null, 0f);

		if (IsTutorial) {
			RestartGame(true, false);
		} else {

			bool rewarded = didLevelUp || didHeavenReward;
			
			DarkTonic.MasterAudio.MasterAudio.FadeAllPlaylistsToVolume(0.1f, 1.0f);
			DarkTonic.MasterAudio.MasterAudio.PlaySound("GameOver_String", 1, null, 0.1f);


			GameOver(rewarded);
		}
	}

	private IEnumerator HeavenLoop() {

		if (!SingletonBehaviour<Ads.AdManager>.Main.IsPreloaded(Ads.AdTypes.RewardVideo)) {
			SingletonBehaviour<Ads.AdManager>.Main.PreloadAd(Ads.AdTypes.RewardVideo);
		}

		IsHeaven = true;

		PlayerLevelService playerLvl = GetContext().GetService<PlayerLevelService>();
		player.StopMovement();

		Vector3 playerOriginalPos = player.AnimObject.position;
		Quaternion playerOriginalRot = player.AnimObject.rotation;

		float transitionTime = heavenPortal.TimeNormalToHeaven;

		DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("HeavenSounsSnapEvent", this.transform, forceRestart: true);

		var fadeOutSeq = heavenPortal.AnimatePlayer(player, transitionTime).Play();
		while (fadeOutSeq.IsPlaying()) {
			yield return null;
		}

		player.AnimObject.position = playerOriginalPos;
		player.AnimObject.rotation = playerOriginalRot;
		player.AnimObject.localScale = Vector3.one;

		LevelBlock currentBlock = LevelPanner.MainPanner.GetBlock(0);
		LevelBlock heavenBlock = HeavenSpawner.Instance.Spawn(currentBlock.transform.position);

		OilCave heavenCave = heavenBlock.GetComponentInChildren<OilCave>(true);
		heavenCave.gameObject.name = string.Format("Cave_Heaven_{0}", playerLvl.HeavenLevel);

		Checkpoint heavenCheckPoint = heavenBlock.GetComponentInChildren<Checkpoint>();
		Vector3 offset = (heavenBlock.transform.position - heavenCheckPoint.transform.position);
		Vector3 heavenPos = player.transform.position + offset;
		heavenPos.y = currentBlock.transform.position.y;
		heavenBlock.transform.position = heavenPos;

		foreach (var panner in LevelPanner.AllPanners) {
			if (panner.isMainPanner || panner.isEffects) {
				panner.gameObject.SetActive(false);
			}
		}

		UI.UIManager.Main.GetMenu<UI.WhiteOutMenu>().FadeOut(transitionTime);
		yield return new WaitForSeconds(transitionTime);

		bool winAward = false;
		heavenPortal.Hide();

		int retryCount = AppConfig.Get<int>("Gameplay.Heaven.RetryCount", 3);
		int retriesUsed = 0;

		int winCharacter = 0;

		while (true) {
			strawInOil = false;
			yield return StartCoroutine(StrawPlayLoop(numCavesVisited, autoDetach: false));

			//check if we've passed the heaven checkpoint
			if (strawInOil) {
				winAward = true;
				winCharacter = 1;
				break;
			}

			bool exitHeaven = false;
			bool retryMenuClosed = false;
			if (retryCount <= 0 || !SingletonBehaviour<Ads.AdManager>.Main.IsPreloaded(Ads.AdTypes.RewardVideo)) {
				//show NOPE menu
				UI.UIManager.Main.GetMenu<HeavenRetryMenu>().ShowSorry(delegate {
					exitHeaven = true;
					retryMenuClosed = true;
				});
			} else {
				//show multi-choice menu
				UI.UIManager.Main.GetMenu<HeavenRetryMenu>().ShowRetry( delegate {
					retryCount--;
					retriesUsed++;
					retryMenuClosed = true;
					oldStraw = player.DetachStraw();
					RespawnActors();
					SingletonBehaviour<Ads.AdManager>.Main.PreloadAd(Ads.AdTypes.RewardVideo);
				}, delegate {
					retryMenuClosed = true;
					exitHeaven = true;
				});
			}

			//wait till the player has chosen
			while (!retryMenuClosed)
				yield return null;

			if (exitHeaven)
				break;
		}

		oldStraw = player.DetachStraw();

		if (winAward) {

			didHeavenReward = true;

			PlayerReward reward = new PlayerReward {
				amount = 1, type = PlayerReward.RewardType.NewPlayer,
				player = playerLvl.GetUnlockablePlayerOfType(PlayerReward.RewardType.NewPlayer)
			};

			bool rewardClosed = false;
			UI.UIManager.Main.GetMenu<RewardMenu>().OpenRewardedState(reward, delegate {
				rewardClosed = true;
			});

			//wait till the player has chosen what to do
			while (!rewardClosed)
				yield return null;
		}

		float transitionOutTime = heavenPortal.TimeHeavenToNormal;
		UI.UIManager.Main.GetMenu<UI.WhiteOutMenu>().FadeIn(transitionOutTime);
		yield return new WaitForSeconds(transitionOutTime);

		HeavenSpawner.Instance.Despawn();

		foreach (var panner in LevelPanner.AllPanners) {
			if (panner.isMainPanner || panner.isEffects) {
				panner.gameObject.SetActive(true);
			}
		}
		RespawnActors();

		if (PlayerConfig.Get<string>("SelectedPlayer") == "Santa") {

			DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("SpechialSounsSnapEvent", this.transform, forceRestart: true);

		}
		else {
			DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("DefaultSounsSnapEvent", this.transform, forceRestart: true);

			SetThemeBackMusic();

		}

		UI.UIManager.Main.GetMenu<UI.WhiteOutMenu>().FadeOut(transitionOutTime);
		yield return new WaitForSeconds(transitionOutTime);

		playerLvl.SetHeavenWon(winAward);

		// Send the player back into the next level
		hasPassedHeaven = true;

		Vector3 playerPos = player.transform.position;
		Vector3 nextCheckpointPos = checkpointService.GetNextCheckpointPosition();
		float moveDistance = nextCheckpointPos.x - playerPos.x;

		float moveTime = moveDistance / player.speed;
		yield return StartCoroutine(player.MoveAbsoluteDistance(moveDistance, moveTime));

		IsHeaven = false;
	}

	/// Perform the game play loop ( Expand straw, detect if it made it into oil, move to next checkpoint, respawn if made mistake..)
	private IEnumerator StrawPlayLoop(int numCavesVisited, bool autoDetach = true) {

		player.CreateStraw();

		if (IsTutorial) {
            UI.UIManager.Main.GetMenu<TutorialMenu>().OnStartExpandingStraw();
            yield return StartCoroutine(ExpandStrawTutorialMode());
            UI.UIManager.Main.GetMenu<TutorialMenu>().OnStoppedExpandingStraw();
        } else {
			OnNewCave?.Invoke(player, numCavesVisited);
            yield return StartCoroutine(ExpandStraw());
        }
		
		yield return StartCoroutine(InsertStrawIntoGround());

		Straw straw = player.GetStraw();

		bool perfect = false;
		if (!IsTutorial && straw.IsPerfect()) {
			perfect = true;
			UI.UIManager.Main.GetMenu<GameUIMenu>().OnPerfectHit(straw);
		}

		strawInOil = straw.IsInOil();
		if (strawInOil) {
			if (!IsTutorial) {
				Score.Current += (perfect ? 2 : 1);
				if (Score.Current > Score.BestEver) {
					Score.BestEver = Score.Current;
				}
				if (Score.Current > Score.BestToday) {
					Score.BestToday = Score.Current;
				}

				PlayerConfig.Save();
			}

			if (theme == Theme.Sea && !IsHeaven) {
				player.PlayBubbleEffect();
			}

			yield return StartCoroutine(player.DrinkOil());
		}

		if (autoDetach) {
			oldStraw = player.DetachStraw();

			LevelPanner.MainPanner.AddChild(straw.transform);
		}
	}

	private void HeavenPortalSetup(LevelBlock closestBlock, Vector3 portalPosition) {

		if (closestBlock == null) {
			return;
		}

		Vector3 closestCheckPointPosition = Vector3.zero;
		float distance = float.MaxValue;
		foreach (var checkpoint in LevelPanner.AllCheckpoints) {
			Vector3 pos = checkpoint.transform.position;
			float d = Mathf.Abs(pos.x - portalPosition.x);
			if (d < distance) {
				closestCheckPointPosition = pos;
				distance = d;
			} else {
				break;
			}
		}

		float buffer = AppConfig.Get<float>("Heaven.CheckpointBuffer", 6f);
		if (Mathf.Abs(closestCheckPointPosition.x - portalPosition.x) < buffer) {
			portalPosition = closestCheckPointPosition;
			portalPosition.x -= buffer;
			if (portalPosition.x < player.transform.position.x) {
				portalPosition = closestCheckPointPosition;
				portalPosition.x += buffer;
			}
		}

		heavenPortal.Spawn(closestBlock.transform, portalPosition);
	}

	private void HeavenPortalEnter() {
		Debug.Log("Player entered portal");
		StartCoroutine(HeavenLoop());
	}

	/// Transition into or perform the game over sequence
	private void GameOver(bool rewarded) {

		player.EnterGameOverState();
		gameActive = false;
		UI.UIManager.Main.HideMenu<GameUIMenu>();

		if (PlayerConfig.Get<bool>("AdsEnabled", true) && !rewarded && CanShowInterstitial()) {

			Logger.Log("AdSystem: Show Ad");
			SingletonBehaviour<Ads.AdManager>.Main.ShowAd(Ads.AdTypes.Interstitial,
				null,
				delegate { // Ad Closed
					Logger.Log("AdSystem: Ad Closed");
					lastAdDisplayTime = Time.time;
					displayedFirstAd = true;
					ShowGameOverMenu(false);
				},
				delegate {
					Logger.Log("AdSystem: Ad Unavailable");
					ShowGameOverMenu(false);
				});

		} else {
			ShowGameOverMenu(rewarded);
		}
	}

	private bool CanShowInterstitial() {

		if (IsTutorial) {
			return false;
		}

		float intAdAfterFirstInterval = 100f;
		float intAdInitialInterval = 50f;
		float diff = Time.time - lastAdDisplayTime;

		float minInterval = intAdAfterFirstInterval;
		if (!displayedFirstAd) {
			minInterval = intAdInitialInterval;
		}

		if (diff > minInterval) {
			return SingletonBehaviour<Ads.AdManager>.Main.IsPreloaded(Ads.AdTypes.Interstitial);
		}

		return false;
	}

	private void ShowGameOverMenu(bool rewarded) {

		System.Action showGameOverMenu = delegate {
			UI.UIManager.Main.ShowMenu<GameOverMenu>();

			Theme unlocked = UI.UIManager.Main.GetMenu<GameOverMenu>().themeSelector.ShowLastUnlocked(rewarded);

			if (unlocked != Theme.Dirt && unlocked != Theme.Any) {
				Theme = unlocked;
			}
		};

		int gamePlayCount = PlayerConfig.Get<int>("NumGamesPlayed", 0);
		int promoRunInterval = AppConfig.Get<int>("Gameplay.NumRunsBetweenPromos", 4);
		bool hasRated = PlayerConfig.Get<bool>("HasRatedGame");

		if (rewarded && !hasRated) {
			UI.UIManager.Main.ShowMenu<RatePromoMenu>();
		}
		else if (gamePlayCount > 0 && gamePlayCount % promoRunInterval == 0) {
			//purchase random new character
			UnlockablesService service = GetContext().GetService<UnlockablesService>();
			UnlockablePlayer newPlayer = service.GetRandomNewPlayer(false);
			if (newPlayer != null) {
				UI.UIManager.Main.ShowMenu<StorePromoMenu>(tag: newPlayer);
			}
		}
		else if (SingletonBehaviour<Ads.AdManager>.Main.IsPreloaded(Ads.AdTypes.RewardVideo) && Score.Current >= 3) {
			ContinueGameMenu menu = UI.UIManager.Main.GetMenu<ContinueGameMenu>();
			if (menu != null) {
				menu.ShowContinueChoice(ContinueGame, showGameOverMenu);
			}
		}
		else if (!OilHunt2PromoMenu.HasInteracted) {
			UI.UIManager.Main.ShowMenu<OilHunt2PromoMenu>();
		}

		showGameOverMenu();
	}

	/// Handle expand straw gameplay ( if player has taped or not )
	private IEnumerator ExpandStraw() {
		bool startedExpanding = false;
		while (true) {
			bool canExpand = UI.UIManager.Main.IsMenuOpen<GameUIMenu>() || IsHeaven;
			if (Input.GetMouseButtonDown(0) && !IsMouseOverUI() && canExpand) {

                if (!gameActive) {
					gameActive = true;
                    UI.UIManager.Main.GetMenu<GameUIMenu>().EnterGameActiveState();
                }
				player.StartExpandingStraw();
				startedExpanding = true;
			}
			else if (startedExpanding) {
				if (!Input.GetMouseButton(0) && player.GetStraw().IsExpanding) {
					player.StopExpandingStraw();
				}
				if (!player.GetStraw().IsExpanding) {
					break;
				}
			}

			yield return null;
		}
	}

	private IEnumerator ExpandStrawTutorialMode() {
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(player.ExpandToWin());
	}

	private IEnumerator InsertStrawIntoGround() {
		yield return StartCoroutine(player.InsertStrawIntoGround());
	}

	private void OnPlayerMoved(Player player, float distance) {
		CheckHeavenPortal();

		// Move all level panners according to player movement
		foreach (LevelPanner panner in LevelPanner.AllPanners) {
			panner.Pan(distance);
		}
	}

	/// Check if player has moved a perfect distance so that heaven check point should spawn
	private void CheckHeavenPortal() {
		var unlockables = GetContext().GetService<UnlockablesService>();

		bool hasHeavenCharacters = unlockables.HasWinnableCharacters;
		hasHeavenCharacters &= numCavesVisited > 1 && !IsTutorial && !IsHeaven && !IsHeavenPortalOpen;

		if (!hasHeavenCharacters) {
			return;
		}

		PlayerLevelService playerLvl = GetContext().GetService<PlayerLevelService>();
		Vector3 currentPos = player.transform.position;

		float distToPortal = playerLvl.DistanceToHeavenPortal;
		int closestBlockIndex = -1;
		Vector3 portalPosition = currentPos;
		portalPosition.x += distToPortal;

		int blockNum = -1;
		foreach (Checkpoint checkpoint in LevelPanner.AllCheckpoints) {
			blockNum++;
			Vector3 pos = checkpoint.transform.position;
			float distance = Mathf.Abs(pos.x - currentPos.x);
			if (distance > distToPortal) {
				closestBlockIndex = blockNum;
				break;
			}
		}

		bool found = closestBlockIndex > -1;
		if (!found)
			return;

		LevelBlock closestBlock = LevelPanner.MainPanner.GetBlock(closestBlockIndex);
		if (closestBlock != null) {
			HeavenPortalSetup(closestBlock, portalPosition);
		}
	}

	/// Update best score if a new day has occurred since last game 
	private void UpdateTodaysBestScore() {
		long lastUpdatedBestScoreTicks = PlayerConfig.Get<long>("TodaysBestScoreLastUpdate", System.DateTime.Now.Ticks);
		var lastDateTime = new System.DateTime(lastUpdatedBestScoreTicks);
		if (lastDateTime.CompareTo(System.DateTime.Today) < 0 || !PlayerConfig.IsSet("TodaysBestScoreLastUpdate")) {
			Score.BestToday = 0;
			PlayerConfig.Set<long>("TodaysBestScoreLastUpdate", System.DateTime.Now.Ticks);
		}
	}

	private void OnScoreChanged(ScoreChangedEvent evt) {
		string leaderboardId = AppConfig.Get<string>("App.MainLeaderboardIDAndroid", null);

		if (leaderboardId != null && evt.scoreType == ScoreType.BestEver && SingletonBehaviour<SocialGameServices>.Main.IsAvailable()) {
			SingletonBehaviour<SocialGameServices>.Main.ReportScore(leaderboardId, evt.score);
		}
	}

	/// Create the player object at the defined spawn point
	private void SpawnPlayer(bool onExisting = false) {
		SpawnPoint spawnPoint = SpawnPoint.GetSpawnPoint("player");

		UnlockablesService unlockables = GetContext().GetService<UnlockablesService>();
		var prefab = unlockables.GetCurrentPlayerPrefab();

		if (prefab != null) {
			Player spawnedPlayer = spawnPoint.Spawn<Player>(prefab);

            if (onExisting) {
                spawnedPlayer.transform.position = player.transform.position;
			    Destroy(player.gameObject);
                player = spawnedPlayer;
            }
            else {
                player = spawnedPlayer;
            }

			Player.onSpawnedDelegate.Invoke(player);
		}
		else {
			throw new System.ArgumentNullException("Player prefab not found: " + unlockables.ActivePlayer().Id);
		}

		if (PlayerConfig.Get<string>("SelectedPlayer") == "Santa") {
			DarkTonic.MasterAudio.PlaylistController playlistController = DarkTonic.MasterAudio.PlaylistController.InstanceByName("SpechialMusicPlaylistController");

			if (playlistController.PlaylistState != DarkTonic.MasterAudio.PlaylistController.PlaylistStates.Playing && !IsHeaven) {
				DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("SpechialSounsSnapEvent", transform, forceRestart: true);
			}
		}
		else {
			DarkTonic.MasterAudio.PlaylistController playlistController = DarkTonic.MasterAudio.PlaylistController.InstanceByName("Music_1_PlaylistController");

			if (playlistController.PlaylistState != DarkTonic.MasterAudio.PlaylistController.PlaylistStates.Playing && !IsHeaven) {
				DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("DefaultSounsSnapEvent", transform, forceRestart: true);

				SetThemeBackMusic();
			}
		}
	}


	/// Initialize theme for next game based on user selection
	void SetupNextTheme() {
		if (!hasNextTheme)
			return;

		hasNextTheme = false;                          // Reset the state

		Theme = nextTheme;                             // Set the theme
	}

	//FOR NEW THEME
	public void SetNextTheme(Theme nextTheme) {
		this.nextTheme = nextTheme;
		hasNextTheme = true;
		SetThemeBackMusic();
	}

	/// Determine if the mouse is over any UI elements
	bool IsMouseOverUI() {
		return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, (1 << LayerMask.NameToLayer("UI")));
	}

	///<summary>
	///Set the back music
	///</summary>
	void SetThemeBackMusic() {

		DarkTonic.MasterAudio.PlaylistController playlistController = DarkTonic.MasterAudio.PlaylistController.InstanceByName("Back_Birds_PlaylistController");
		switch (nextTheme) {
			case Theme.Beach:
				print("Case Beach");
				playlistController.TriggerPlaylistClip("Beach");
				break;
			case Theme.Dirt:
				print("Case Dirt");
				playlistController.TriggerPlaylistClip("BirdsBackround");
				break;
			case Theme.Forest:
				print("Case Forest");
				playlistController.TriggerPlaylistClip("BirdsBackround");
				break;
			case Theme.Jungle:
				print("Case Jungle");
				playlistController.TriggerPlaylistClip("Jungle");
				break;
			case Theme.Sand:
				print("Case Sand");
				playlistController.TriggerPlaylistClip("Sand");
				break;
			case Theme.Sea:
				print("Case Sea");
				playlistController.TriggerPlaylistClip("Sea");
				break;
			case Theme.Snow:
				print("Case Snow");
				playlistController.TriggerPlaylistClip("Snow");
				break;
			case Theme.Swamp:
				print("Case Swamp");
				playlistController.TriggerPlaylistClip("Swamp");
				break;
			case Theme.Moon:
				print("Case Moon");
				playlistController.TriggerPlaylistClip("Moon");
				break;
			default:
				print("Default Case");
				playlistController.TriggerPlaylistClip("BirdsBackround");
				break;
		}
	}
}
