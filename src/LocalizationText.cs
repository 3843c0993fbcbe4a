/// <summary>
/// Texts shown to the player, kept in Config.json under "Localization".
/// </summary>
public static class LocalizationText
{
	/// <summary>
	/// The text under "Localization." + key; empty when there is none.
	/// </summary>
	public static string GetText(string key)
	{
		return AppConfig.Get<string>("Localization." + key, string.Empty);
	}
}
