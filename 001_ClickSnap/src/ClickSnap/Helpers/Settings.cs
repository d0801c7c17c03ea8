using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace ClickSnap.Helpers
{
	public static class Settings {
			/// <summary>
			/// Single stored value; an unset key reads back as an empty string.
			/// </summary>
			private const string settingsKey = "settings_key";
			private static readonly string defaultValue = string.Empty;
		 
			private static ISettings AppSettings
			{
				get
				{
					return CrossSettings.Current;
				}
			}
			
			#region Setting Constants

			public static string GeneralSettings
			{
				get
				{
					return AppSettings.GetValueOrDefault(settingsKey, defaultValue);
				}
				set
				{
					// Writes through to device storage on every assignment.
					AppSettings.AddOrUpdateValue(settingsKey, value);
				}
			}
		#endregion
	}
}
