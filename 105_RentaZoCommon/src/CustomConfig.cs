using System;
using Bridarix.Utils;

namespace RentaZo.Common
{
	/// <summary>
	/// Configuration that code must not save; values are only read.
	/// </summary>
	public class CustomConfig : ConfigBase<CustomConfig>, INGTMCustomConfig
	{
		public bool SimplifiedSpectreProcessing { get; set; }
		/// <summary>
		/// 4 * 60 minutes, that is 240, or four hours.
		/// </summary>
		public int LastUsageRefreshMins { get; set; } = 4 * 60;
		public string NGTMIndexBehaviour { get; set; } = "DDDDM"; // applies to newly created ngtm's and flushed rows.
		public bool UseTMEngineCache { get; set; }
		public bool NativelogForAllTMs { get; set; }
		public bool ProfilerAvailable { get; set; }

		public bool EnableClassicTM { get; set; }
		public bool EnableClassicTempTM { get; set; }
		public bool EnableNGTB { get; set; }
		public bool HideExpiry { get; set; }

		/// <summary> 
		/// Disables instance-level saving of config values. This way any config key that is set programmatically 
		/// (which should be avoided in principle) cannot be exported in the customconfig by the admin, who thinks 
		/// everything in that file is instance-level, in other words: instance-specific.
		/// </summary>
		public new void SaveConfig() { throw new InvalidOperationException("CustomConfig is readonly, do not modify it programmatically."); }

		// this ctor and the follwing method are exposed strictly for testing purpose. Don't use them in production.
		public CustomConfig() { }
		/// <summary>
		/// Replaces the shared instance returned by ConfigBase for all callers until it is set
		/// again.
		/// </summary>
		internal static void SetInstanceForTesting( CustomConfig testConfig )
		{
			instance = testConfig;
		}
	}
}
