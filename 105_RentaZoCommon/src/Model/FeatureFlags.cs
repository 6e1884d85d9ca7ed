using System.Configuration;

namespace RentaZo.Common.Model
{
	/// <summary>
	/// Feature switches of the program, read from its appSettings under the flag's name
	/// (e.g. "RemoteDebuggingPortEnabled" = "true"); a flag not set is off.
	/// </summary>
	public static class FeatureFlags
	{
		public static bool IsFlagEnabled(string flagName)
		{
			bool value;
			return bool.TryParse(ConfigurationManager.AppSettings[flagName], out value) && value;
		}
	}
}
