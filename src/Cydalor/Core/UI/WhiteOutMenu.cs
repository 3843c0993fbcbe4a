/*
 * A white overlay menu. It shows itself, then uses a DOTween fade to bring its sprite in from
 * transparent white or out from opaque white.
 */
using DG.Tweening;
using Cydalor.Core.UI;
using UnityEngine;

namespace Cydalor.Core.UI
{
	public class WhiteOutMenu : UIMenu 
	{
		[SerializeField] private SpriteRenderer sprite;
		[SerializeField] private float defaultTime = 1;
		
		public void FadeIn(float duration = -1)
		{
			sprite.color = new Color(1,1,1, 0);
			FadeSprite(1, duration);
		}
		
		public void FadeOut(float duration = -1)
		{
			sprite.color = new Color(1,1,1, 1);
			FadeSprite(0, duration);
		}
		
		private void FadeSprite(float alpha, float duration)
		{
			UIManager.Main.ShowMenu<WhiteOutMenu>();
			
			// A negative duration, including the default of -1, means defaultTime. Zero is kept as
			// given.
			if(duration < 0)
			{
				duration = defaultTime;
			}
			
			// An earlier fade still running is killed, so only this one sets the alpha.
			sprite.DOKill();
			sprite.DOFade(alpha, duration);
		}
	}
}
