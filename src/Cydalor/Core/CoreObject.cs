/*
 * A plain, non-component base class whose only member returns the shared Context singleton.
 */
namespace Cydalor.Core
{
	public class CoreObject
	{
		public CoreObject()
		{

		}

		public Context GetContext()
		{
			return Singleton<Context>.Instance;
		}
	}
}
