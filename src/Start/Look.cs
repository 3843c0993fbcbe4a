/*
 * Turns the open menus, native dialogs and running game into plain text, and taps buttons by name.
 * Describe walks each visible menu for its loose texts and sprites, its buttons as labels and the
 * list tile in view, then adds open dialogs and a World summary read from the registered services.
 * Click looks for a button first by object name, then by shown text, optionally within one menu,
 * and taps it only when exactly one menu matches. Both read menus through OpenMenus, which keeps
 * the active ones that report themselves visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Cydalor.Core;
using Cydalor.Core.UI;
using UnityEngine;

/// <summary>
/// What a person would see on the screen, in words, and taps on the buttons they would see.
/// </summary>
public static class Look
{
	static IEnumerable<UIMenu> OpenMenus()
	{
		// Null entries are dropped before the hierarchy and visibility checks run on them.
		return Build.Menus.Where(m => m != null && m.gameObject.activeInHierarchy && m.IsVisible());
	}

	static IEnumerable<tk2dUIItem> Buttons(UIMenu menu)
	{
		// Only enabled items on active objects count, so Describe never lists a disabled button
		// and Click can never tap one.
		return menu.GetComponentsInChildren<tk2dUIItem>().Where(b => b.enabled);
	}

	public static PagedScrollArea OpenScrollList()
	{
		// The first open menu, in Build.Menus order, that holds a PagedScrollArea; null when none
		// does.
		return OpenMenus().Select(m => m.GetComponentInChildren<PagedScrollArea>()).FirstOrDefault(l => l != null);
	}

	public static bool MainMenuOpen()
	{
		return OpenMenus().Any(m => m is PlayScreenMenu);
	}

	public static string Describe()
	{
		var sb = new StringBuilder();
		foreach(var menu in OpenMenus())
		{
			// Texts and sprites under a button are skipped here because Label already reports them
			// with that button.
			var texts = menu.GetComponentsInChildren<tk2dTextMesh>()
				.Where(t => !string.IsNullOrEmpty(t.text) && t.GetComponentInParent<tk2dUIItem>() == null)
				.Select(t => t.name + ": " + OneLine(t.text))
				.Concat(menu.GetComponentsInChildren<tk2dSprite>()
					.Where(p => !string.IsNullOrEmpty(p.CurrentSpriteName) && p.GetComponentInParent<tk2dUIItem>() == null)
					.Select(p => p.name + ": [" + p.CurrentSpriteName + "]"));
			var buttons = Buttons(menu).Select(Label);
			var list = menu.GetComponentInChildren<PagedScrollArea>();
			// Overlays with nothing to read or tap (a fade, a dimmer) are left out.
			if(!texts.Any() && !buttons.Any())
				continue;
			sb.Append('[').Append(menu.name).Append("]\n");
			if(texts.Any())
				sb.Append("  texts: ").Append(string.Join(" | ", texts)).Append('\n');
			if(list != null && list.Items.Count > 1)
			{
				// The scroll Value runs from 0 to 1 across the list: with 5 items and Value 0.5,
				// 0.5 × 4 = 2, so index 2 is printed as "tile 3 of 5".
				int tile = Mathf.RoundToInt(list.ScrollArea.Value * (list.Items.Count - 1));
				// The character on the tile in view moves while its animation runs.
				Animator anim = list.Items[tile].GetComponentInChildren<Animator>(true);
				sb.Append("  list: tile ").Append(tile + 1).Append(" of ").Append(list.Items.Count).Append(" (swipe left|right)")
					.Append(anim == null ? "" : anim.speed > 0f ? ", its character moves" : ", its character stands still").Append('\n');
			}
			if(buttons.Any())
				sb.Append("  buttons: ").Append(string.Join(", ", buttons)).Append('\n');
		}
		foreach(string dialog in NativeDialogHost.Open)
			sb.Append("dialog: ").Append(OneLine(dialog)).Append('\n');

		// A failure while reading the world is written into the text, so the menu part is still
		// returned.
		try
		{
			World(sb);
		}
		catch(Exception e)
		{
			sb.Append("(the world could not be read: ").Append(e.Message).Append(")\n");
		}
		return sb.ToString();
	}

	static string Label(tk2dUIItem button)
	{
		var label = button.GetComponentsInChildren<tk2dTextMesh>().FirstOrDefault(t => !string.IsNullOrEmpty(t.text));
		var sprite = button.GetComponent<tk2dSprite>();
		return button.name + (label == null ? "" : " \"" + OneLine(label.text) + "\"")
			+ (sprite == null || string.IsNullOrEmpty(sprite.CurrentSpriteName) ? "" : " [" + sprite.CurrentSpriteName + "]");
	}

	static string OneLine(string text)
	{
		return text.Replace("\n", " / ");
	}

	static string F(float v)
	{
		return v.ToString("0.00", CultureInfo.InvariantCulture);
	}

	static void World(StringBuilder sb)
	{
		var context = Singleton<Context>.Instance;
		// With no GameplayService registered the description ends after the menus and dialogs.
		if(!context.IsServiceRegistered<GameplayService>())
			return;
		var gameplay = context.GetService<GameplayService>();
		if(gameplay == null)
			return;

		Player player = gameplay.player;
		if(player != null)
		{
			float ground = player.transform.position.y;
			sb.Append("player: x ").Append(F(player.transform.position.x)).Append(", ground y ").Append(F(ground));
			Straw straw = player.GetStraw();
			if(straw != null)
			{
				// The straw's transform sits at its tip, so ground 0 and tip y −1.25 give "1.25
				// deep"; a tip within 0.01 of the ground is not reported.
				float tipDepth = ground - straw.transform.position.y;
				sb.Append("; straw length ").Append(F(straw.GetBounds().size.y));
				if(tipDepth > 0.01f)
					sb.Append(", tip ").Append(F(tipDepth)).Append(" deep");
			}
			sb.Append('\n');

			float x = player.transform.position.x;
			// Caves whose centre is at most one unit behind the player, the nearest three in x
			// order.
			var caves = UnityEngine.Object.FindObjectsOfType<OilCave>()
				.Where(c => c.transform.position.x > x - 1f)
				.OrderBy(c => c.transform.position.x)
				.Take(3);
			foreach(var cave in caves)
			{
				sb.Append("cave ").Append(cave.name).Append(": ").Append(F(cave.transform.position.x - x)).Append(" ahead");
				try
				{
					// OilHeight and OilBase are heights, turned here into depths below the
					// player's ground, so the oil's top prints first as the shallower figure.
					sb.Append(", oil from ").Append(F(ground - cave.OilHeight())).Append(" to ").Append(F(ground - cave.OilBase())).Append(" deep");
				}
				catch(NullReferenceException)
				{
					// A cave spawned this frame has not started yet.
				}
				sb.Append(", oil left ").Append(Mathf.RoundToInt(cave.GetOilLevel())).Append('\n');
			}
		}

		if(gameplay.IsHeavenPortalOpen)
			sb.Append("portal: ").Append(F(gameplay.HeavenPortal.transform.position.x - (player != null ? player.transform.position.x : 0f))).Append(" ahead\n");
		if(gameplay.IsHeaven)
			sb.Append("in heaven\n");

		sb.Append("score ").Append(Score.Current).Append(", best today ").Append(Score.BestToday).Append(", best ever ").Append(Score.BestEver);
		if(context.IsServiceRegistered<PlayerLevelService>())
		{
			var levels = context.GetService<PlayerLevelService>();
			sb.Append("; oil ").Append(F(levels.GetCurrentOilAmount())).Append(" of ").Append(F(levels.GetNextLevelRequirements().OilRequired));
		}
		sb.Append("; world ").Append(gameplay.Theme);
		if(context.IsServiceRegistered<UnlockablesService>())
			sb.Append(", character ").Append(context.GetService<UnlockablesService>().ActivePlayer().Name);
		sb.Append('\n');
	}

	/// <summary>
	/// Taps an enabled button of an open menu, by name or as "Menu/Button".
	/// </summary>
	public static string Click(string name)
	{
		string menuName = null;
		// Only the first slash splits: "Shop/Buy" means menu "Shop", button "Buy".
		int slash = name.IndexOf('/');
		if(slash >= 0)
		{
			menuName = name.Substring(0, slash);
			name = name.Substring(slash + 1);
		}

		// Take(1) keeps at most one match per menu, so more than one entry always means more than
		// one menu.
		var found = OpenMenus()
			.Where(m => menuName == null || m.name == menuName)
			.SelectMany(m => Buttons(m).Where(b => b.name == name).Take(1).Select(b => new { Menu = m, Button = b }))
			.ToList();

		// A button may also be named by the label it shows ("click Ok").
		if(found.Count == 0)
			found = OpenMenus()
				.Where(m => menuName == null || m.name == menuName)
				.SelectMany(m => Buttons(m).Where(b => b.GetComponentsInChildren<tk2dTextMesh>().Any(t => string.Equals(t.text, name, StringComparison.OrdinalIgnoreCase))).Take(1).Select(b => new { Menu = m, Button = b }))
				.ToList();

		// On no match the reply lists every open button name once, to show what can be tapped.
		if(found.Count == 0)
		{
			var open = OpenMenus().SelectMany(m => Buttons(m).Select(b => b.name)).Distinct();
			return "No open button \"" + (menuName != null ? menuName + "/" : "") + name + "\". Open buttons: " + (open.Any() ? string.Join(", ", open) : "none");
		}
		// When several menus match, nothing is tapped; the reply names each Menu/Button so the
		// caller can choose.
		if(found.Count > 1)
			return "Two open menus have a button \"" + name + "\": " + string.Join(" or ", found.Select(f => f.Menu.name + "/" + name));

		found[0].Button.SimulateClick();
		return "clicked " + found[0].Menu.name + "/" + name;
	}
}
