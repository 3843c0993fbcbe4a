// Stand-in for the Google Play Games plugin (GooglePlayGames, the sign-in SDK): the plain types that
// the SDK fragments in src/GooglePlayGames name and nothing declares, and the client configuration.
namespace GooglePlayGames
{
	public interface TokenClient
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}

	public class PlayerStats
	{
	}

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			/// <summary>Saved games are not used by the stand-in; the setting is accepted.</summary>
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
