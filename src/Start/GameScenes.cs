/*
 * Builds the Boot and Game scenes and the prefabs in code, registering them with EngineHost under
 * scene names and Resources paths. Register puts the prefab factories in before the two scene
 * builders. Both builders go through Build: they create named objects, add texts, and add buttons
 * that send a method name to a menu or handler. They also assign serialized fields, using
 * reflection for the private ones. In the Game scene, order matters: services are activated before
 * the menus' Awake, and Settings looks up the already-built PlayScreenMenu.
 */
using Cydalor.Core;
using Cydalor.Core.UI;
using UnityEngine;
using static Build;

/// <summary>
/// The Boot and Game scenes and the prefabs, built in code in place of the engine's scene and
/// prefab files. No art: renderers and sprites are plain.
/// </summary>
public static class GameScenes
{
	public static void Register()
	{
		// BuildGame loads several of these by path (PlayerStoreTile, PerfectEffect), so they are
		// registered first.
		RegisterPrefabs();
		EngineHost.RegisterScene("Boot", BuildBoot);
		EngineHost.RegisterScene("Game", BuildGame);
	}

	static void RegisterPrefabs()
	{
		GameplayPrefabs.RegisterPrefabs();

		// Bare named objects with no components; loading these paths yields an empty GameObject.
		EngineHost.RegisterPrefab("Prefabs/PerfectEffect", () => new GameObject("PerfectEffect"));
		EngineHost.RegisterPrefab("Prefabs/BubbleWhirl", () => new GameObject("BubbleWhirl"));
		EngineHost.RegisterPrefab("Prefabs/PlayerStoreTile", StoreTile);

		// One prefab per character of Gameplay.Players, at the path UnlockablePlayer.Prefab loads.
		foreach(Config player in Config.Load("Config").Get<Config[]>("Gameplay.Players", new Config[0]))
		{
			// A character whose config has no Prefab entry gets no prefab registered.
			string id = player.Get<string>("Prefab", null);
			// id is declared inside the loop, so each lambda captures its own value. For example,
			// characters with Prefab "A" and "B" register "Prefabs/Players/A" and
			// "Prefabs/Players/B", building objects named A and B.
			if(id != null)
				EngineHost.RegisterPrefab("Prefabs/Players/" + id, () => PlayerPrefab(id));
		}
	}

	/// <summary>
	/// Builds one character: a Player, an Anim child with an Animator, straw spawn points added by
	/// GameplayPrefabs, and quadratic in-out movement easing.
	/// </summary>
	static GameObject PlayerPrefab(string id)
	{
		var go = new GameObject(id);
		var player = go.AddComponent<Player>();
		Add<Animator>("Anim", go);
		GameplayPrefabs.AddStrawSpawns(player);
		player.movementEasing = EaseType.QuadraticInOut;
		// Loaded when the factory runs, from the BubbleWhirl path registered earlier in
		// RegisterPrefabs.
		player.bubbleWhirlEffect = Resources.Load<GameObject>("Prefabs/BubbleWhirl");
		return go;
	}

	/// <summary>
	/// Builds a store tile: a layout, the tile component, a PlayerSpawn child where the character
	/// appears, and a Name text as its placeholder.
	/// </summary>
	static GameObject StoreTile()
	{
		var go = new GameObject("PlayerStoreTile");
		go.AddComponent<tk2dUILayout>();
		var tile = go.AddComponent<PlayerStoreTile>();
		tile.playerSpawnPoint = Add<SpawnPoint>("PlayerSpawn", go);
		tile.placeholder = Text(go, "Name");
		return go;
	}

	/// <summary>
	/// Builds the boot scene: a camera, the loading flow, and a splash manager holding one splash.
	/// </summary>
	static void BuildBoot()
	{
		Camera();

		var flow = Add<LoadingFlow>("LoadingFlow", null);
		// configAsset is private, so it goes through Build.Set, which throws MissingFieldException
		// if neither the type nor its bases declare that field.
		Set(flow, "configAsset", Resources.Load<TextAsset>("Config"));

		var splashes = Add<SplashScreenManager>("SplashScreens", null);
		splashes.splashScreens.Add(Add<SplashScreen>("Splash", splashes.gameObject));
	}

	static void BuildGame()
	{
		// Emptied first, so Menus lists only the menus of this build, even when the scene is built
		// again.
		Menus.Clear();
		Camera();

		// Made before the services and menus, so its Start registers the menus before the
		// gameplay service's Start shows the first one.
		Add<UIManager>("UIManager", null);

		// Registered at once, so the menus' Awake can already find them.
		Add<UnlockablesService>("UnlockablesService", null).Activate();
		Add<PlayerLevelService>("PlayerLevelService", null).Activate();
		Add<CheckpointService>("CheckpointService", null).Activate();
		// Activated last of the four services; per the note above, its Start shows the first menu.
		Add<GameplayService>("GameplayService", null).Activate();

		// The player spawn point and the level both sit at the world origin.
		Add<SpawnPoint>("PlayerSpawn", null).id = "player";
		GameplayPrefabs.BuildLevel(Vector3.zero);

		// Three bare MasterAudio playlist controllers with these exact names and no settings.
		foreach(string name in new[] { "Music_1_PlaylistController", "SpechialMusicPlaylistController", "Back_Birds_PlaylistController" })
			Add<DarkTonic.MasterAudio.PlaylistController>(name, null);

		// The menu builders run in this order, which is also their order in Build.Menus. Settings
		// must follow PlayScreen.
		var ui = Obj("UI");
		PlayScreen(ui);
		Settings(ui);
		Store(ui);
		GameUI(ui);
		GameOver(ui);
		Tutorial(ui);
		Continue(ui);
		Reward(ui);
		HeavenRetry(ui);
		Promos(ui);
		Overlays(ui);
		Message(ui);
	}

	static void Camera()
	{
		var cam = Add<Camera>("Main Camera", null);
		cam.tag = "MainCamera";
		cam.orthographic = true;
		cam.transform.position = new Vector3(0f, 0f, -10f);
	}

	/// <summary>
	/// Each button is named after the PlayScreenMenu method it calls, since Button sends its own
	/// name.
	/// </summary>
	static void PlayScreen(GameObject ui)
	{
		var menu = Menu<PlayScreenMenu>(ui);
		var go = menu.gameObject;
		Text(go, "Title", "MAIN MENU");
		Button(go, "PlayGame", menu);
		Button(go, "OpenStore", menu);
		// The mute button also carries a sprite, which the menu keeps as muteButtonSprite.
		menu.muteButtonSprite = Button(go, "MuteGame", menu).gameObject.AddComponent<tk2dSprite>();
		Button(go, "ShowLeaderboard", menu);
		Button(go, "ShowAchievements", menu);
		Button(go, "OpenSettingsMenu", menu);
	}

	static void Settings(GameObject ui)
	{
		var menu = Menu<SettingsMenu>(ui);
		var go = menu.gameObject;
		// The settings buttons are handled by the play screen.
		var play = go.transform.parent.GetComponentInChildren<PlayScreenMenu>(true);
		Text(go, "Title", "SETTINGS");
		Button(go, "ShowTutorial", play);
		Button(go, "RestorePurchases", play);
		Button(go, "RateGame", play);
		Button(go, "CloseSettingsMenu", menu);
	}

	static void Store(GameObject ui)
	{
		// The list wakes before the store menu, whose Awake fills it.
		var go = Obj("StoreMenu", ui);
		var list = Add<PagedScrollArea>("PlayerList", go);
		Add<tk2dUIScrollableArea>("ScrollArea", list.gameObject);
		var menu = MenuOn<StoreMenu>(go);
		menu.playerScrollList = list;
		// The tile prefab is registered in RegisterPrefabs.
		menu.playerStoreItemPrefab = Resources.Load<GameObject>("Prefabs/PlayerStoreTile");
		menu.unlockTitleText = Text(go, "Title");
		menu.unlockPlayerComment = Text(go, "Comment");
		// The buy label is a Label text inside the ChooseItem button.
		menu.buyButtonText = Text(Button(go, "ChooseItem", menu).gameObject, "Label");
		// removeAdsText holds the whole remove-ads button object, not just its text.
		menu.removeAdsText = RemoveAdsButton(go).gameObject;
		menu.staggerTime = 0.05f;
		Button(go, "CloseStore", menu);
	}

	/// <summary>
	/// The remove-ads store item: a button that buys the store item handled by RemoveAdsHandler.
	/// </summary>
	static StoreItem RemoveAdsButton(GameObject parent)
	{
		var item = Add<StoreItem>("RemoveAds", parent);
		// Store.StoreItems must exist, because a null config here fails the foreach. Entries that
		// are not Config are skipped by the ?. check. The last entry handled by RemoveAdsHandler
		// sets purchaseID, and with no such entry it stays unset.
		foreach(var entry in AppConfig.Get<Config>("Store.StoreItems", null))
		{
			if((entry.Value as Config)?.Get<string>("PurchaseHandler", null) == "RemoveAdsHandler")
				item.purchaseID = entry.Key;
		}
		item.priceText = Text(item.gameObject, "Price");
		// A click sends Purchase to the StoreItem itself.
		Wire(item.gameObject.AddComponent<tk2dUIItem>(), item, "Purchase");
		return item;
	}

	static void GameUI(GameObject ui)
	{
		var menu = Menu<GameUIMenu>(ui);
		var go = menu.gameObject;
		menu.scoreText = Text(go, "Score");
		menu.bestTodayText = Text(go, "BestToday");
		menu.bestEverText = Text(go, "BestEver");
		menu.perfectHitText = Text(go, "Perfect", "PERFECT!");
		// The PERFECT! text starts hidden.
		menu.perfectHitText.gameObject.SetActive(false);
		menu.perfectParticleEffect = Resources.Load<GameObject>("Prefabs/PerfectEffect");
		menu.perfectHitAudio = "PerfectHit";
		menu.storeButton = Button(go, "OpenStore", menu).gameObject;

		// The oil bottle gets an Oil percent text and a clipped Level sprite as children.
		menu.oilBottle = Add<OilBottle>("OilBottle", go);
		menu.oilBottle.percentText = Text(menu.oilBottle.gameObject, "Oil");
		menu.oilBottle.oilLevelSprite = Add<tk2dClippedSprite>("Level", menu.oilBottle.gameObject);
	}

	static void GameOver(GameObject ui)
	{
		var menu = Menu<GameOverMenu>(ui);
		var go = menu.gameObject;
		menu.scoreText = Text(go, "Score");
		menu.bestTodayText = Text(go, "BestToday");
		menu.bestEverText = Text(go, "BestEver");
		Button(go, "GoToMainMenu", menu);
		Button(go, "ShareGame", menu);
		Button(go, "ShowLeaderboard", menu);
		var removeAds = RemoveAdsButton(go).gameObject;
		// The first State call adds the UITransition, and the second adds its hide state to the
		// same list.
		State(removeAds, "ShowDisableAdsButton", true);
		State(removeAds, "HideDisableAdsButton", false);

		// The world selector: a card per world theme, paged back and forth.
		var selector = Add<ThemeSelector>("ThemeSelector", go);
		var sgo = selector.gameObject;
		menu.themeSelector = selector;
		Set(selector, "levelSprite", Add<tk2dSprite>("World", sgo));
		var oil = Obj("OilLevel", sgo);
		Set(selector, "rootOilLevel", oil);
		Set(selector, "oilLevel", Add<tk2dClippedSprite>("Level", oil));
		Set(selector, "oilTextLevel", Text(oil, "WorldOil"));
		Set(selector, "rootLocked", Text(sgo, "Locked", "LOCKED").gameObject);
		// The play button sends RestartGame to the GameOverMenu, not to the selector.
		Set(selector, "rootPlayButton", Button(sgo, "RestartGame", menu).gameObject);
		var buy = Button(sgo, "PurchaseLockedTheme", selector).gameObject;
		Set(selector, "rootBuyButton", buy);
		// The price text is fitted by FitTk2dTextLayout, whose text and layout both sit on the buy
		// button.
		var fit = buy.AddComponent<FitTk2dTextLayout>();
		Set(fit, "textMesh", Text(buy, "Price"));
		Set(fit, "layout", buy.AddComponent<tk2dUILayout>());
		Set(selector, "buyText", fit);
		Set(selector, "rootLockedButton", Text(sgo, "LockedWorld", "Unlock with oil").gameObject);
		Set(selector, "rootNewBadge", Text(sgo, "New", "NEW").gameObject);
		// The two paging buttons send their names to the selector.
		Button(sgo, "PageThemeBack", selector);
		Button(sgo, "PageThemeForward", selector);
	}

	static void Tutorial(GameObject ui)
	{
		var menu = Menu<TutorialMenu>(ui);
		menu.helpText = Text(menu.gameObject, "Help");
		menu.quitButton = Button(menu.gameObject, "CloseTutorial", menu);
	}

	static void Continue(GameObject ui)
	{
		var menu = Menu<ContinueGameMenu>(ui);
		Text(menu.gameObject, "Title", "Watch a video to continue?");
		Button(menu.gameObject, "ContinueGame", menu);
	}

	static void Reward(GameObject ui)
	{
		var menu = Menu<RewardMenu>(ui);
		var go = menu.gameObject;
		menu.boxRoot = Obj("Boxes", go);
		menu.rewardName = Text(go, "Reward");
		menu.startPlayingWithText = Text(go, "PlayWith");
		menu.rewardTextIcon = Add<tk2dSprite>("RewardIcon", go);
		menu.rewardSprite = Add<tk2dSprite>("RewardSprite", go);
		menu.rewardContainer = Obj("RewardContainer", go).transform;
		Button(go, "CloseRewardMenuAndUseReward", menu);
		Button(go, "CloseRewardMenu", menu);
	}

	static void HeavenRetry(GameObject ui)
	{
		// Two roots, Retry and Sorry, handed to the menu. Both have a SkipHeavenRetry button, so
		// either one can be left.
		var menu = Menu<HeavenRetryMenu>(ui);
		var retry = Obj("Retry", menu.gameObject);
		Text(retry, "Title", "Missed! Watch a video to try again?");
		Button(retry, "HeavenRetry", menu);
		Button(retry, "SkipHeavenRetry", menu);
		var sorry = Obj("Sorry", menu.gameObject);
		Text(sorry, "Title", "Sorry, no more tries.");
		Button(sorry, "SkipHeavenRetry", menu);
		Set(menu, "rootRetry", retry);
		Set(menu, "rootSorry", sorry);
	}

	static void Promos(GameObject ui)
	{
		// Builds three promo menus: rate, store and sequel. Each is a title plus buttons wired by
		// name.
		var rate = Menu<RatePromoMenu>(ui);
		Text(rate.gameObject, "Title", "Enjoying the game? Rate us!");
		Button(rate.gameObject, "Rate", rate);
		Button(rate.gameObject, "Close", rate);

		var store = Menu<StorePromoMenu>(ui);
		var go = store.gameObject;
		store.title = Text(go, "Title");
		store.price = Text(go, "Price");
		store.playerPrefabSpawn = Add<SpawnPoint>("PlayerSpawn", go);
		// The no-ads mark is kept as an object, so the menu can show or hide it.
		store.noAdsMark = Text(go, "NoAds", "+ no ads").gameObject;
		Button(go, "Purchase", store);

		var sequel = Menu<OilHunt2PromoMenu>(ui);
		Text(sequel.gameObject, "Title", "Play the sequel!");
		Button(sequel.gameObject, "ExecutePromo", sequel);
	}

	/// <summary>
	/// The loading menu has no parts. The white-out and dimmer menus each get a SpriteRenderer
	/// through their private sprite field.
	/// </summary>
	static void Overlays(GameObject ui)
	{
		Menu<LoadingMenu>(ui);
		var white = Menu<WhiteOutMenu>(ui);
		Set(white, "sprite", Add<SpriteRenderer>("Fade", white.gameObject));
		var dimmer = Menu<DimmerMenu>(ui);
		Set(dimmer, "sprite", Add<SpriteRenderer>("Dim", dimmer.gameObject));
	}

	static void Message(GameObject ui)
	{
		var menu = Menu<MessageMenu>(ui);
		var go = menu.gameObject;
		menu.titleText = Text(go, "Title");
		menu.messageText = Text(go, "Message");
		// Each button carries its own Label text, kept by the menu next to the button.
		menu.button1 = Button(go, "Button1Click", menu).gameObject;
		menu.button1Text = Text(menu.button1, "Label");
		menu.button2 = Button(go, "Button2Click", menu).gameObject;
		menu.button2Text = Text(menu.button2, "Label");
	}
}
