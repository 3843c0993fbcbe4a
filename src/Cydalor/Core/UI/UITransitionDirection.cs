namespace Cydalor.Core.UI
{
	/// <summary>
	/// Whether a transition state plays forwards or backwards.
	/// </summary>
	public enum UITransitionDirection
	{
		Forward,
		Reverse
	}
}
