/*
 * Exposes app settings as static properties over CrossSettings.Current. Each access reads or
 * writes the store directly, with no caching. The user session is saved as a JSON string and
 * deserialized again on every read.
 */
using ClickSnap.Shared.Models;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace ClickSnap.Helpers
{
	public static class Settings {
			private const string settingsKey = "settings_key";
			private static readonly string defaultValue = string.Empty;
			private const string userSessionKey = "user_session";
		 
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
					// Returns an empty string when nothing has been saved under the key.
					return AppSettings.GetValueOrDefault(settingsKey, defaultValue);
				}
				set
				{
					AppSettings.AddOrUpdateValue(settingsKey, value);
				}
			}

			/// <summary>
			/// The signed-in user's session, kept as JSON; null clears it.
			/// </summary>
			public static UserSessionModel UserSession
			{
				get
				{
					var json = AppSettings.GetValueOrDefault(userSessionKey, null);
					// A missing or empty stored string reads as no session instead of being passed
					// to the deserializer.
					return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<UserSessionModel>(json);
				}
				set
				{
					AppSettings.AddOrUpdateValue(userSessionKey, value == null ? null : JsonConvert.SerializeObject(value));
				}
			}
		#endregion
	}
}
