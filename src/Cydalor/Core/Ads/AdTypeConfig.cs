namespace Cydalor.Core.Ads
{
	/// <summary>
	/// Which provider serves an ad type, and how many displays it gets.
	/// </summary>
	public class AdTypeConfig
	{
		public string ProviderId;
		public int DisplayCount;
	}
}
