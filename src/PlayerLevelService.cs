using System.Collections.Generic;
using Cydalor.Core;
using Cydalor.Core.Event;
using UnityEngine;

/// <summary>
/// Oil drunk by the player and the levels it buys. Each level in "Gameplay.Levels" asks for its
/// OilRequired; reaching it levels up, spends that oil and unlocks the next locked world theme.
/// Oil, level and heaven level are kept in PlayerConfig.
/// </summary>
public class PlayerLevelService : Service<PlayerLevelService>
{
	private const string kOilKey = "PlayerOil";
	private const string kLevelKey = "PlayerLevel";
	private const string kHeavenLevelKey = "HeavenLevel";

	private EventHandle<PlayerDrinkOilEvt> mDrinkOilHandle;

	protected override void OnEnable()
	{
		base.OnEnable();
		mDrinkOilHandle = GetContext().GetEventDispatcher().Subscribe<PlayerDrinkOilEvt>(OnPlayerDrinkOil);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		GetContext().GetEventDispatcher().Unsubscribe(mDrinkOilHandle);
	}

	private void OnPlayerDrinkOil(PlayerDrinkOilEvt evt)
	{
		AddOil(evt.OilConsumedDelta);
	}

	private int CurrentLevel
	{
		get { return PlayerConfig.Get<int>(kLevelKey, 0); }
	}

	/// <summary>
	/// Heaven levels start at 1 and go up with every heaven win; the heaven cave is named after it.
	/// </summary>
	public int HeavenLevel
	{
		get { return PlayerConfig.Get<int>(kHeavenLevelKey, 1); }
	}

	/// <summary>
	/// How far ahead of the player the heaven portal opens.
	/// </summary>
	public float DistanceToHeavenPortal
	{
		get { return AppConfig.Get<float>("Gameplay.HeavenPortalDistance", 20f); }
	}

	public void SetHeavenWon(bool won)
	{
		if (won)
		{
			PlayerConfig.Set<int>(kHeavenLevelKey, HeavenLevel + 1);
		}
	}

	/// <summary>
	/// Oil gathered towards the next level.
	/// </summary>
	public float GetCurrentOilAmount()
	{
		return PlayerConfig.Get<float>(kOilKey, 0f);
	}

	/// <summary>
	/// Requirements to level up from level i; levels past the last configured one repeat it.
	/// </summary>
	public PlayerLevelRequirements GetLevelRequirements(int level)
	{
		return new PlayerLevelRequirements { OilRequired = GetLevelConfig(level).Get<float>("OilRequired", 0f) };
	}

	public PlayerLevelRequirements GetNextLevelRequirements()
	{
		return GetLevelRequirements(CurrentLevel);
	}

	/// <summary>
	/// Adds oil; each time the oil reaches the next level's requirement while a world theme is
	/// still locked, the player levels up and the first locked theme is unlocked.
	/// </summary>
	public void AddOil(float amount)
	{
		UnlockablesService unlockables = GetContext().GetService<UnlockablesService>();
		float oil = GetCurrentOilAmount() + amount;
		float required = GetNextLevelRequirements().OilRequired;

		while (oil >= required && unlockables.HasLockedThemes)
		{
			oil -= required;
			int level = CurrentLevel + 1;
			PlayerConfig.Set<int>(kLevelKey, level);
			unlockables.UnlockTheme(unlockables.WorldThemes[unlockables.WorldThemesUnlockedFlags.IndexOf(false)].ToString());
			GetContext().GetEventDispatcher().DispatchEvent(new LeveledUpEvent { NewLevel = level });
			required = GetNextLevelRequirements().OilRequired;
		}

		PlayerConfig.Set<float>(kOilKey, oil);
		GetContext().GetEventDispatcher().DispatchEvent(new OilConsumedEvent { Delta = amount, Total = oil });
	}

	/// <summary>
	/// The reward box of the current level: its RewardOil.
	/// </summary>
	public PlayerReward GetRewardForCurrentLevel()
	{
		return new PlayerReward { type = PlayerReward.RewardType.Oil, amount = GetLevelConfig(CurrentLevel).Get<int>("RewardOil", 1) };
	}

	/// <summary>
	/// A random player of that kind: for NewPlayer a locked one that can be won, for OldPlayer an
	/// unlocked one; null when there is none.
	/// </summary>
	public UnlockablePlayer GetUnlockablePlayerOfType(PlayerReward.RewardType type)
	{
		List<UnlockablePlayer> players = GetContext().GetService<UnlockablesService>().GetUnlockablePlayers().FindAll(p =>
			(type == PlayerReward.RewardType.NewPlayer && p.IsLocked && p.CanWin) || (type == PlayerReward.RewardType.OldPlayer && !p.IsLocked));
		return players.Count > 0 ? players[Random.Range(0, players.Count)] : null;
	}

	private Config GetLevelConfig(int level)
	{
		Config[] levels = AppConfig.Get<Config[]>("Gameplay.Levels", null);
		return levels[Mathf.Clamp(level, 0, levels.Length - 1)];
	}
}
