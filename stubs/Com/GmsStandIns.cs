// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms): only the types that the
// SDK fragments in src/Com name and nothing declares. Plain; nothing in the game calls them.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
