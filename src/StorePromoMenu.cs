/*
 * Shows a promotion for one unlockable character. OnMenuShow stores the character, spawns its
 * model and fills in the title and price. Purchase then buys it, and on success it activates the
 * character and closes the promo. OnMenuShow must run before Purchase, because Purchase reads the
 * stored character.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using Cydalor.Core.Event;
using Cydalor.Core.UI;

public class StorePromoMenu : UIMenu
{
	public tk2dTextMesh title;
	public tk2dTextMesh price;
	public SpawnPoint playerPrefabSpawn;
	public GameObject noAdsMark;
	GameObject spawnedPrefab;
	UnlockablePlayer player;

	public void OnMenuShow(UnlockablePlayer p)
	{
		player = p;

		// The model from an earlier show is destroyed first, so repeated shows leave only one
		// model.
		if (spawnedPrefab != null)
		{
			Destroy(spawnedPrefab);
		}

		spawnedPrefab = playerPrefabSpawn.Spawn(player.Prefab);

		Renderer[] renderers = spawnedPrefab.GetComponentsInChildren<Renderer>();

		foreach (Renderer renderer in renderers)
		{
			// Moving every renderer to the UI sorting layer draws the model together with the
			// menu.
			renderer.sortingLayerName = "UI";
		}

		if (!PlayerConfig.Get<bool>("AdsEnabled", true)
			 && noAdsMark != null)
		{
			Destroy(noAdsMark);
		}

		title.text = string.Format("Get the {0}", player.Name);

		PurchaseItem product = PurchaseManager.Main.GetProduct(player.ProductId);

		if (product != null)
		{
			price.text = product.GetDisplayPrice(price.font);
		}
		else
		{
			price.text = "--";
		}
	}

	public void Purchase()
	{
		Platform.Main.ShowActivitySpinner();

		UnlockablesService unlockablesService = GetContext().GetService<UnlockablesService>();

		PurchaseManager.Main.Purchase(player.ProductId, delegate (PurchaseItem item)
		{
			unlockablesService.ActivatePlayer(player.Id);
			UIManager.Main.HideMenu<StorePromoMenu>();
			Platform.Main.HideActivitySpinner();
		}, delegate (PurchaseItem item)
		{
			Platform.Main.HideActivitySpinner();
		}, delegate (PurchaseItem item, string message)
		{
			Platform.Main.ShowSystemMessage("Purchase Error", message, "Ok");
			Platform.Main.HideActivitySpinner();
		});
	}
}
