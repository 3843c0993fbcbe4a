namespace Cydalor.Core.UI
{
	/// <summary>
	/// Which effect field of a UIState is played.
	/// </summary>
	public enum UITransitionType
	{
		Tween,
		SpriteSwap,
		General,
		Particle
	}
}
