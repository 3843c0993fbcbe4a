/*
 * A full-screen dimmer menu. Fade tints its sprite black, or white when asked, and shows the menu
 * through UIManager.
 */
using DG.Tweening;
using Cydalor.Core.UI;
using UnityEngine;

namespace Cydalor.Core.UI
{
	public class DimmerMenu : UIMenu 
	{
		[SerializeField] private SpriteRenderer sprite;
		
		public void Fade(bool toWhite = false)
		{
			if(sprite == null)
			{
				sprite = GetComponentInChildren<SpriteRenderer>(true);
			}

			sprite.color = toWhite ? Color.white : Color.black;

			UIManager.Main.ShowMenu<DimmerMenu>();
		}
	}
}
