/*
 * Runs the store screen, where players browse unlockable characters and either buy locked ones or
 * switch to owned ones. Awake gets the unlockables service and starts a coroutine that fills the
 * paged scroll list, subscribes to selection and unlock events, and then spawns each tile's model
 * after a wait. On every show, OnMenuShow and then PostMenuShow must be called in that order: the
 * first finds and scrolls to the active character, and the second highlights its tile.
 * selectedPlayer is the state shared by the footer refresh and by ChooseItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Cydalor.Core.Event;
using Cydalor.Core.UI;

public class StoreMenu : UIMenu
{
	public PagedScrollArea playerScrollList;
	public GameObject playerStoreItemPrefab;
	public tk2dTextMesh buyButtonText;
	public tk2dTextMesh unlockTitleText;
	public tk2dTextMesh unlockPlayerComment;
	public GameObject removeAdsText;
	public float staggerTime;

	EventHandle<ScrollPageSelectedItemEvent> selectedHandle;
	EventHandle<ScrollPageDeselectedItemEvent> deselectedHandle;
	EventHandle<UnlockedPlayerEvent> unlockPlayerHandle;
	/// <summary>
	/// Character shown in the footer; it stays null until the store is shown or a tile is selected,
	/// which is why OnUnlockedPlayer checks for null.
	/// </summary>
	UnlockablePlayer selectedPlayer;
	int selectedPlayerIndex;
	UnlockablesService unlockablesService;
	EventHandle<AdsDisabledEvent> adsDisabledHandle;


	/// <summary>
	/// Ad-state events are only received while the menu is enabled; OnMenuShow rechecks the stored
	/// setting to cover changes made while the menu was inactive.
	/// </summary>
	private void OnEnable()
	{
		adsDisabledHandle = GetContext().GetEventDispatcher().Subscribe<AdsDisabledEvent>(OnAdsDisabled);
	}

	private void OnDisable()
	{
		GetContext().GetEventDispatcher().Unsubscribe<AdsDisabledEvent>(adsDisabledHandle);
	}

	protected override void Awake()
	{
		base.Awake();

		unlockablesService = GetContext().GetService<UnlockablesService>();
		// The coroutine is hosted by the service and not by this menu. Its code up to the first
		// yield runs at once, so the event handles are already set when Awake returns.
		unlockablesService.StartCoroutine(StaggeredItemLoad());
	}

	IEnumerator StaggeredItemLoad()
	{
		Debug.LogFormat("Starting store staggered load, {0}", Time.realtimeSinceStartup);

		List<UnlockablePlayer> players = unlockablesService.GetUnlockablePlayers();
		PlayerStoreTile[] tiles = new PlayerStoreTile[players.Count];
		int i = -1;

		foreach (UnlockablePlayer player in players)
		{
			++i;
			PlayerStoreTile newItem = CreatePlayerStoreTile(player);
			tk2dUILayout layout = newItem.GetComponent<tk2dUILayout>();

			playerScrollList.AddItem(layout);

			tiles[i] = newItem;
		}

		selectedHandle = playerScrollList.GetEventDispatcher().Subscribe<ScrollPageSelectedItemEvent>(OnSelected);
		deselectedHandle = playerScrollList.GetEventDispatcher().Subscribe<ScrollPageDeselectedItemEvent>(OnDeselected);
		unlockPlayerHandle = GetContext().GetEventDispatcher().Subscribe<UnlockedPlayerEvent>(OnUnlockedPlayer);

		playerScrollList.ScrollArea.CalculateContentSize();

		// Waits one frame after the list is built and measured before any model is spawned.
		yield return null;

		// One wait object is reused for every tile. For example, with staggerTime 0.1 and 10
		// tiles, the last model spawns about 0.9 seconds after the first.
		WaitForSeconds wait = new WaitForSeconds(staggerTime);

		foreach (PlayerStoreTile playerTile in tiles)
		{
			playerTile.SpawnPrefab();
			yield return wait;
		}

		Debug.LogFormat("All spawned, {0}", Time.realtimeSinceStartup);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		playerScrollList.GetEventDispatcher().Unsubscribe<ScrollPageSelectedItemEvent>(selectedHandle);
		playerScrollList.GetEventDispatcher().Unsubscribe<ScrollPageDeselectedItemEvent>(deselectedHandle);
		GetContext().GetEventDispatcher().Unsubscribe<UnlockedPlayerEvent>(unlockPlayerHandle);
	}

	public void OnMenuShow()
	{
		MasterAudio.PlaySound("MenuShow");

		// The stored setting defaults to true, so the label stays unless ads were turned off; the
		// null check keeps a second show from destroying it again.
		if (!PlayerConfig.Get<bool>("AdsEnabled", true) 
		    && removeAdsText != null)
		{
			Destroy(removeAdsText);
		}

		List<UnlockablePlayer> players = unlockablesService.GetUnlockablePlayers();
		string currentPlayerId = unlockablesService.ActivePlayer().Id;

		// Linear scan by Id: if the active character is third in the list, the loop breaks with
		// the index at 2.
		selectedPlayerIndex = 0;

		foreach (UnlockablePlayer player in players)
		{
			if (player.Id.Equals(currentPlayerId))
			{
				break;
			}

			++selectedPlayerIndex;
		}

		SetTileData(players[selectedPlayerIndex]);

		selectedPlayer = players[selectedPlayerIndex];

		// Every tile is deselected first, so only the tile chosen in PostMenuShow ends up
		// highlighted.
		foreach (tk2dUILayout layout in playerScrollList.Items)
		{
			layout.GetComponent<PlayerStoreTile>().OnDeselected();
		}

		playerScrollList.ScrollToItem(selectedPlayerIndex, 1);
	}

	public void PostMenuShow()
	{
		// Reads the index that OnMenuShow found, so it must run after OnMenuShow.
		playerScrollList.Items[selectedPlayerIndex].GetComponent<PlayerStoreTile>().OnSelected();
	}

	public void OnMenuHide()
	{
		MasterAudio.PlaySound("MenuHide");
	}

	public void OnAdsDisabled(AdsDisabledEvent evt)
	{
		if (removeAdsText != null)
		{
			Destroy(removeAdsText);
		}
	}

	void OnUnlockedPlayer(UnlockedPlayerEvent evt)
	{
		// Refreshes the footer only when the unlocked player is the one on screen, replacing the
		// price with the use text; nothing is on screen before the store is first shown.
		if (selectedPlayer != null && selectedPlayer.Id.Equals(evt.PlayerId))
		{
			SetTileData(selectedPlayer);
		}
	}

	void OnSelected(ScrollPageSelectedItemEvent evt)
	{
		PlayerStoreTile item = evt.item.GetComponent<PlayerStoreTile>();

		selectedPlayer = item.playerData;

		SetTileData(selectedPlayer);
	}

	/// <summary>
	/// Fills the footer. A locked character gets a buy title, which offers the oil option when
	/// CanWin is set, and the store price, or "--" when the product is unknown. An unlocked
	/// character gets the use title and the use button text.
	/// </summary>
	void SetTileData(UnlockablePlayer player)
	{
		unlockPlayerComment.text = player.Comment;

		if (player.IsLocked)
		{
			string texToFetch = player.CanWin ? "StoreBuyOrOil" : "StoreBuy";
			string unlockText = LocalizationText.GetText(texToFetch);
			unlockTitleText.text = string.Format(unlockText, player.Name);

			PurchaseItem product = PurchaseManager.Main.GetProduct(player.ProductId);

			if (product != null)
			{
				buyButtonText.text = product.GetDisplayPrice(buyButtonText.font);
			}
			else
			{
				buyButtonText.text = "--";
			}
		}
		else
		{
			string useText = LocalizationText.GetText("StoreUseText");
			unlockTitleText.text = string.Format(useText, player.Name);
			buyButtonText.text = LocalizationText.GetText("StoreUseButton");
		}
	}

	/// <summary>
	/// A locked character with a product starts a purchase, and the spinner stays up until one of
	/// the three callbacks hides it; a locked character with no product does nothing. An owned
	/// character is activated, the game restarts to the main menu, and the store closes.
	/// </summary>
	void ChooseItem()
	{
		if (selectedPlayer.IsLocked)
		{
			if (selectedPlayer.ProductId != null)
			{
				Platform.Main.ShowActivitySpinner();

				PurchaseManager.Main.Purchase(selectedPlayer.ProductId, delegate (PurchaseItem purchaseId)
				{
					// A successful purchase refreshes the footer, which switches it from the price
					// to the use text.
					SetTileData(selectedPlayer);
					Platform.Main.HideActivitySpinner();
				}, delegate (PurchaseItem purchaseId)
				{
					Platform.Main.HideActivitySpinner();
				}, delegate (PurchaseItem item, string message)
				{
					Platform.Main.ShowSystemMessage("Purchase Error", message, "Ok");
					Platform.Main.HideActivitySpinner();
				});
			}
		}
		else
		{
			unlockablesService.ActivatePlayer(selectedPlayer.Id);
			GetContext().GetEventDispatcher().DispatchEvent(new RestartGameEvent { showMainMenu = true });
			UIManager.Main.HideMenu<StoreMenu>();
		}
	}

	void OnDeselected(ScrollPageDeselectedItemEvent evt)
	{
	}

	public PlayerStoreTile CreatePlayerStoreTile(UnlockablePlayer player)
	{
		// The prefab must carry a PlayerStoreTile component; the tile is placed at the origin
		// before the caller adds it to the list.
		GameObject go = Instantiate(playerStoreItemPrefab);
		PlayerStoreTile tile = go.GetComponent<PlayerStoreTile>();

		tile.Init(player);

		tile.transform.position = Vector3.zero;

		return tile;
	}

	public void CloseStore()
	{
		UIManager.Main.HideMenu<StoreMenu>();
	}

	protected override void Update()
	{
		// Unity also raises Escape for the Android back button.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CloseStore();
		}
	}
}
