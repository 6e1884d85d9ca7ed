/*
 * Reads plugin settings from the current user's registry key into a new options object, keeping
 * each field's default when a value is absent. getValueFromReg wraps Registry.GetValue and turns
 * any exception into null, so a failed read leaves that field unchanged.
 */
using System;
using Microsoft.Win32;

namespace RentaZo.GoogleMT
{
	/// <summary>
	/// Legacy options were stored in registry.
	/// </summary>
	internal class LegacyRegistryGoogleMTOptions
	{
		public bool PluginEnabled = false;
		public string Referer;
		public bool InsertRequiredTags;
		public string ExclusionRegexPattern = null;
		public string ApiKey;

		internal static LegacyRegistryGoogleMTOptions LoadOptionsFromReg()
		{
			LegacyRegistryGoogleMTOptions opts = new LegacyRegistryGoogleMTOptions();

			object enabled = getValueFromReg("PluginEnabled", null);
			// Any stored string other than "false", in any letter case, enables the plugin; a
			// missing value leaves it disabled.
			if (enabled != null)
				opts.PluginEnabled = ((string)enabled).ToLower(System.Globalization.CultureInfo.InvariantCulture) != "false";

			object referer = getValueFromReg("Referer", opts.Referer);
			if (referer != null)
				opts.Referer = (string)referer;

			object insertrt = getValueFromReg("InsertRequiredTags", opts.InsertRequiredTags);
			// ToString lets values that are not strings be compared as well.
			if (insertrt != null)
				opts.InsertRequiredTags = insertrt.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture) != "false";

			object excReg = getValueFromReg("ExclusionRegex", opts.ExclusionRegexPattern);
			if (excReg != null)
			{
				string exclusionRegexPattern = (string)excReg;
				// An empty pattern keeps the null default.
				if (!string.IsNullOrEmpty(exclusionRegexPattern))
					opts.ExclusionRegexPattern = exclusionRegexPattern;
			}

			object apiKey = getValueFromReg("ApiKey", opts.ApiKey);
			if (apiKey != null)
				opts.ApiKey = (string)apiKey;

			return opts;
		}

		private static object getValueFromReg(string valueName, object defaultValue)
		{
			try
			{
				return Registry.GetValue(Registry.CurrentUser.Name + "\\Software\\Bridarix\\GoogleMTPlugin", valueName, defaultValue);
			}
			catch
			{
				return null;
			}
		}
	}
}
