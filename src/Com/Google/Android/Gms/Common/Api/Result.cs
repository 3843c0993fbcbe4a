/*
 * Contract for an API result object that exposes the status of its call.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}
}
