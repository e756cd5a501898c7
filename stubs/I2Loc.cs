// Stand-in for I2 Localization: the current language code the game saves and loads.
namespace I2.Loc {
	public static class LocalizationManager {
		public static string CurrentLanguageCode { get; set; }
	}
}
