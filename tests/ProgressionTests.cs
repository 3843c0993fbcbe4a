// Rule tests for progression: unlocks kept in PlayerConfig, oil and levels, heaven characters,
// character purchases through PurchaseManager and PurchasePlayerHandler, and restores.
using System;
using System.Collections.Generic;
using System.IO;
using Cydalor.Core;
using Cydalor.Core.Event;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ProgressionTests : IDisposable
{
	private readonly string mDataPath = Path.Combine(Path.GetTempPath(), "progression-" + Guid.NewGuid().ToString("N"));
	private readonly List<Action> mCleanup = new List<Action>();

	public ProgressionTests()
	{
		Directory.CreateDirectory(mDataPath);
		Boot();
	}

	public void Dispose()
	{
		foreach (Action cleanup in mCleanup)
		{
			cleanup();
		}
		// Clears the paid answer set by ACharacterIsUnlockedOnlyWhenTheStoreIsPaid so it cannot
		// carry into a later test.
		StandInStore.Reset();
		StopServices();
		EngineHost.Reset();
		Directory.Delete(mDataPath, true);
	}

	/// <summary>
	/// EngineHost.Reset forgets objects without their messages, so the services are destroyed first
	/// to let PlayerLevelService leave the Context's dispatcher.
	/// </summary>
	internal static void StopServices()
	{
		Context context = Singleton<Context>.Instance;
		// On the first Boot no service is registered yet, so each one is destroyed only when
		// present; both are then unregistered either way.
		if (context.IsServiceRegistered<UnlockablesService>())
		{
			UnityEngine.Object.DestroyImmediate(context.GetService<UnlockablesService>().gameObject);
		}
		if (context.IsServiceRegistered<PlayerLevelService>())
		{
			UnityEngine.Object.DestroyImmediate(context.GetService<PlayerLevelService>().gameObject);
		}
		context.UnregisterService<UnlockablesService>();
		context.UnregisterService<PlayerLevelService>();
	}

	/// <summary>
	/// A fresh engine on the same saved data: the game's Config.json, PlayerConfig read back from
	/// disk, and both services activated anew.
	/// </summary>
	private void Boot()
	{
		// Boot also runs in the middle of tests to stand for a restart. Nothing saves PlayerConfig
		// before the reload, so a change counts as persisted only if the services already wrote it
		// to disk.
		StopServices();
		EngineHost.Reset();
		EngineHost.PersistentDataPath = mDataPath;
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		AppConfig.Initialize("Config");
		PlayerConfig.Load();

		// After these calls the Context finds both services, which the Unlockables and Levels
		// properties below depend on.
		UnlockablesService.Create().Activate();
		PlayerLevelService.Create().Activate();
	}

	private static UnlockablesService Unlockables
	{
		get { return Singleton<Context>.Instance.GetService<UnlockablesService>(); }
	}

	private static PlayerLevelService Levels
	{
		get { return Singleton<Context>.Instance.GetService<PlayerLevelService>(); }
	}

	private void Listen<T>(Action<T> action) where T : Cydalor.Core.Event.Event
	{
		EventDispatcher dispatcher = Singleton<Context>.Instance.GetEventDispatcher();
		EventHandle<T> handle = dispatcher.Subscribe(action);
		// Queued so each handler leaves the dispatcher in Dispose and cannot outlive its test.
		mCleanup.Add(() => dispatcher.Unsubscribe(handle));
	}

	/// <summary>
	/// The store comes back without Init, leaving the caller to choose whether to initialise it;
	/// the restore test relies on calling it before Init.
	/// </summary>
	private static PurchaseManager NewStore()
	{
		PurchaseManager store = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
		store.RegisterPurchaseHandler(new PurchasePlayerHandler(), "PurchasePlayerHandler");
		return store;
	}

	[Fact]
	public void UnlocksAndTheActivePlayerSurviveAReloadOfPlayerConfig()
	{
		// On a fresh save only the first character is unlocked and active, and only the first of
		// the world themes is unlocked.
		List<UnlockablePlayer> players = Unlockables.GetUnlockablePlayers();
		UnlockablePlayer first = players[0];
		UnlockablePlayer other = players[1];
		Assert.False(first.IsLocked);
		Assert.True(other.IsLocked);
		Assert.Equal(first.Id, Unlockables.ActivePlayer().Id);
		Assert.Equal(new[] { true, false, false }, Unlockables.WorldThemesUnlockedFlags.GetRange(0, 3));

		Theme third = Unlockables.WorldThemes[2];
		Unlockables.UnlockPlayer(other.Id);
		Unlockables.ActivatePlayer(other.Id);
		Unlockables.UnlockTheme(third.ToString());
		Unlockables.MarkThemeVisited(third);

		// Reloads from disk with no save call, so the checks below pass only if unlocking,
		// activating and visiting each wrote through to PlayerConfig.
		Boot();

		Assert.False(Unlockables.IsPlayerLocked(other.Id));
		Assert.Equal(other.Id, Unlockables.ActivePlayer().Id);
		// GameplayService reads the active player's id straight from PlayerConfig.
		Assert.Equal(other.Id, PlayerConfig.Get<string>("SelectedPlayer", null));
		Assert.Equal(new[] { true, false, true }, Unlockables.WorldThemesUnlockedFlags.GetRange(0, 3));
		Assert.Equal(third, Unlockables.LastUnlockedTheme);
		Assert.True(Unlockables.IsThemeVisited(third));
		Assert.False(Unlockables.IsThemeVisited(Unlockables.WorldThemes[1]));
	}

	[Fact]
	public void OilUpToTheLevelsRequirementLevelsUpAndUnlocksTheFirstLockedWorld()
	{
		List<Theme> themes = Unlockables.WorldThemes;
		// Worked trace: adding required - 1 stays short of the level, and the drink event's 3
		// brings the total to required + 2, which levels up to 1 and leaves 2 in the bottle. The
		// second world is then the first locked one, so it is the one unlocked, and the next
		// requirement becomes level 1's.
		float required = Levels.GetNextLevelRequirements().OilRequired;
		int newLevel = 0;
		float bottle = -1f;
		Listen<LeveledUpEvent>(evt => newLevel = evt.NewLevel);
		Listen<OilConsumedEvent>(evt => bottle = evt.Total);
		// The third world bought in the store leaves the second as the first locked one.
		Unlockables.UnlockTheme(themes[2].ToString());

		Levels.AddOil(required - 1f);
		Assert.Equal(0, newLevel);
		Assert.Equal(required - 1f, bottle, 3);
		Assert.Equal(1, Unlockables.WorldThemesUnlockedFlags.IndexOf(false));

		// Oil drunk by the player arrives as its drink event.
		Singleton<Context>.Instance.GetEventDispatcher().DispatchEvent(new PlayerDrinkOilEvt { OilConsumedDelta = 3f, TotalOilConsumed = 3f });

		Assert.Equal(1, newLevel);
		Assert.Equal(new[] { true, true, true, false }, Unlockables.WorldThemesUnlockedFlags.GetRange(0, 4));
		Assert.Equal(themes[1], Unlockables.LastUnlockedTheme);
		Assert.Equal(2f, Levels.GetCurrentOilAmount(), 3);
		Assert.Equal(2f, bottle, 3);
		Assert.Equal(Levels.GetLevelRequirements(1).OilRequired, Levels.GetNextLevelRequirements().OilRequired);

		Boot();
		Assert.Equal(2f, Levels.GetCurrentOilAmount(), 3);
		Assert.Equal(Levels.GetLevelRequirements(1).OilRequired, Levels.GetNextLevelRequirements().OilRequired);
	}

	[Fact]
	public void HeavenOffersOnlyLockedWinnableCharactersUntilNoneIsLeft()
	{
		// All winnable characters but the first are unlocked, so heaven's new-player reward must
		// pick that first one; once it is unlocked too, none is left and the reward is null.
		List<UnlockablePlayer> winnable = Unlockables.GetUnlockablePlayers().FindAll(p => p.CanWin);
		Assert.True(winnable.Count > 1);
		for (int i = 1; i < winnable.Count; i++)
		{
			Unlockables.UnlockPlayer(winnable[i].Id);
		}

		Assert.True(Unlockables.HasWinnableCharacters);
		Assert.Same(winnable[0], Levels.GetUnlockablePlayerOfType(PlayerReward.RewardType.NewPlayer));

		Unlockables.UnlockPlayer(winnable[0].Id);
		Assert.False(Unlockables.HasWinnableCharacters);
		Assert.Null(Levels.GetUnlockablePlayerOfType(PlayerReward.RewardType.NewPlayer));
	}

	[Fact]
	public void ACharacterIsUnlockedOnlyWhenTheStoreIsPaid()
	{
		PurchaseManager store = NewStore();
		store.Init();
		// Picks the first character that has a product id, which is a purchasable one.
		UnlockablePlayer player = Unlockables.GetUnlockablePlayers().Find(p => p.ProductId != null);
		string unlocked = null;
		string error = null;
		PurchaseItem bought = null;
		Listen<UnlockedPlayerEvent>(evt => unlocked = evt.PlayerId);

		store.Purchase(player.ProductId, item => bought = item, null, (item, message) => error = message);
		Assert.NotNull(error);
		Assert.Null(bought);
		Assert.True(player.IsLocked);
		Assert.True(PlayerConfig.Get<bool>("AdsEnabled", true));

		// From here the store answers paid; Dispose clears this through StandInStore.Reset.
		StandInStore.AnswerPaid = true;
		store.Purchase(player.ProductId, item => bought = item, null, (item, message) => error = message);

		Assert.Equal(player.ProductId, bought.purchaseID);
		Assert.False(player.IsLocked);
		Assert.Equal(player.Id, unlocked);
		// A bought character turns the ads off, as the store's no-ads mark says.
		Assert.False(PlayerConfig.Get<bool>("AdsEnabled", true));
	}

	[Fact]
	public void ARestoreReportsBackFailedWithoutAStoreAndRestoredOnAReadyOne()
	{
		PurchaseManager store = NewStore();
		string outcome = null;

		// Both outcomes are checked straight after each call, so the store reports its result
		// before RestorePurchases returns: failed while the store is uninitialised, restored once
		// Init has run.
		store.RestorePurchases(() => outcome = "restored", error => outcome = "failed");
		Assert.Equal("failed", outcome);

		store.Init();
		store.RestorePurchases(() => outcome = "restored", error => outcome = "failed");
		Assert.Equal("restored", outcome);
	}
}
