using System.Collections.Generic;
using Cydalor.Core;
using UnityEngine;

/// <summary>
/// Players and world themes that can be unlocked. Both lists come from AppConfig
/// ("Gameplay.Players", "Gameplay.WorldUnlocks"); the first of each is unlocked from the start and
/// every other unlock, the active player and the visited themes are kept in PlayerConfig.
/// </summary>
public class UnlockablesService : Service<UnlockablesService>
{
	private const string kSelectedPlayerKey = "SelectedPlayer";
	private const string kLastUnlockedThemeKey = "LastUnlockedTheme";

	private List<UnlockablePlayer> mPlayers;
	private List<Theme> mThemes;

	internal static string PlayerUnlockedKey(string playerId)
	{
		return "PlayerUnlocked_" + playerId;
	}

	/// <summary>
	/// Config order, so the first entry is the player every new game starts with.
	/// </summary>
	public List<UnlockablePlayer> GetUnlockablePlayers()
	{
		if (mPlayers == null)
		{
			mPlayers = new List<UnlockablePlayer>();
			foreach (Config config in AppConfig.Get<Config[]>("Gameplay.Players", new Config[0]))
			{
				// Entries without a prefab are skipped, as the legacy bonus skips them.
				if (config.Get<string>("Prefab", null) != null)
				{
					mPlayers.Add(new UnlockablePlayer(config, mPlayers.Count == 0));
				}
			}
		}
		return mPlayers;
	}

	/// <summary>
	/// The player chosen last; the first player until one is chosen.
	/// </summary>
	public UnlockablePlayer ActivePlayer()
	{
		UnlockablePlayer player = FindPlayer(PlayerConfig.Get<string>(kSelectedPlayerKey, null));
		return player ?? GetUnlockablePlayers()[0];
	}

	public void ActivatePlayer(string playerId)
	{
		PlayerConfig.Set<string>(kSelectedPlayerKey, playerId);
	}

	public GameObject GetCurrentPlayerPrefab()
	{
		return ActivePlayer().Prefab;
	}

	public bool IsPlayerLocked(string playerId)
	{
		return FindPlayer(playerId).IsLocked;
	}

	public void UnlockPlayer(string playerId)
	{
		PlayerConfig.Set<bool>(PlayerUnlockedKey(playerId), true);
		GetContext().GetEventDispatcher().DispatchEvent(new UnlockedPlayerEvent { PlayerId = playerId });
	}

	/// <summary>
	/// A random locked player that can be bought, or null when none is left. Players that can also
	/// be won in heaven are only offered when includeWinnable is set.
	/// </summary>
	public UnlockablePlayer GetRandomNewPlayer(bool includeWinnable)
	{
		List<UnlockablePlayer> players = GetUnlockablePlayers().FindAll(p => p.IsLocked && p.ProductId != null && (includeWinnable || !p.CanWin));
		return players.Count > 0 ? players[Random.Range(0, players.Count)] : null;
	}

	/// <summary>
	/// True while a locked player can still be won in heaven.
	/// </summary>
	public bool HasWinnableCharacters
	{
		get { return GetUnlockablePlayers().Exists(p => p.IsLocked && p.CanWin); }
	}

	public List<Theme> WorldThemes
	{
		get
		{
			if (mThemes == null)
			{
				mThemes = new List<Theme>();
				foreach (string name in AppConfig.Get<string[]>("Gameplay.WorldUnlocks", new string[0]))
				{
					mThemes.Add((Theme)System.Enum.Parse(typeof(Theme), name));
				}
			}
			return mThemes;
		}
	}

	/// <summary>
	/// Index-aligned with WorldThemes; the first theme is always unlocked.
	/// </summary>
	public List<bool> WorldThemesUnlockedFlags
	{
		get
		{
			List<bool> flags = new List<bool>();
			for (int i = 0; i < WorldThemes.Count; i++)
			{
				flags.Add(i == 0 || PlayerConfig.Get<bool>("ThemeUnlocked_" + WorldThemes[i], false));
			}
			return flags;
		}
	}

	public bool HasLockedThemes
	{
		get { return WorldThemesUnlockedFlags.Contains(false); }
	}

	/// <summary>
	/// The theme unlocked most recently; the first theme before any unlock.
	/// </summary>
	public Theme LastUnlockedTheme
	{
		get { return (Theme)System.Enum.Parse(typeof(Theme), PlayerConfig.Get<string>(kLastUnlockedThemeKey, WorldThemes[0].ToString())); }
	}

	public void UnlockTheme(string themeName)
	{
		PlayerConfig.Set<bool>("ThemeUnlocked_" + themeName, true);
		PlayerConfig.Set<string>(kLastUnlockedThemeKey, themeName);
	}

	public void MarkThemeVisited(Theme theme)
	{
		PlayerConfig.Set<bool>("ThemeVisited_" + theme, true);
	}

	public bool IsThemeVisited(Theme theme)
	{
		return PlayerConfig.Get<bool>("ThemeVisited_" + theme, false);
	}

	private UnlockablePlayer FindPlayer(string playerId)
	{
		return GetUnlockablePlayers().Find(p => p.Id == playerId);
	}
}

/// <summary>
/// One entry of "Gameplay.Players". Id is the entry's "Prefab" name; the prefab itself is loaded
/// from Resources at "Prefabs/Players/" + Id.
/// </summary>
public class UnlockablePlayer
{
	private bool mUnlockedByDefault;

	public string Id { get; private set; }
	public string Name { get; private set; }
	public string Comment { get; private set; }
	/// <summary>
	/// The player can be won in heaven as well as bought.
	/// </summary>
	public bool CanWin { get; private set; }
	/// <summary>
	/// Store item that buys the player; null for a player that cannot be bought.
	/// </summary>
	public string ProductId { get; private set; }

	public UnlockablePlayer(Config config, bool unlockedByDefault)
	{
		mUnlockedByDefault = unlockedByDefault;
		Id = config.Get<string>("Prefab", null);
		Name = config.Get<string>("Name", Id);
		Comment = config.Get<string>("Comment", string.Empty);
		CanWin = config.Get<bool>("CanWin", false);
		ProductId = config.Get<string>("ProductId", null);
	}

	public bool IsLocked
	{
		get { return !mUnlockedByDefault && !PlayerConfig.Get<bool>(UnlockablesService.PlayerUnlockedKey(Id), false); }
	}

	public GameObject Prefab
	{
		get { return Resources.Load<GameObject>("Prefabs/Players/" + Id); }
	}
}

public class UnlockedPlayerEvent : Cydalor.Core.Event.EventHelper<UnlockedPlayerEvent>
{
	public string PlayerId;
}
