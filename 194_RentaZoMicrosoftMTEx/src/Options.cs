using System;
using System.Collections.Generic;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using Newtonsoft.Json;

namespace RentaZo.MicrosoftMTEx
{
	/// <summary>
	/// Holds all the settings our MT plugin has, and can translate to and from XML.
	/// </summary>
	public class Options : PluginSettingsObject<OptionsGeneral, OptionsSecure>
	{
		#region Constructors

		public Options(PluginSettings serializedSettings)
			: base(serializedSettings)
		{
		}

		public Options(OptionsGeneral generalSettings, OptionsSecure secureSettings)
			: base(generalSettings, secureSettings)
		{
		}

		#endregion

		/// <summary>
		/// We need different serialization for the settings than the plugin settings form...
		/// </summary>
		public class SerialOptions
		{
			/// <summary>
			/// Internal constructor: instances come from deserializing the old settings file.
			/// </summary>
			internal SerialOptions()
			{ }

			public string SubscriptionKey;

			/// <summary>
			/// The old file stores the key DPAPI-encrypted for the local machine, so it only
			/// decrypts on the machine that wrote it.
			/// </summary>
			public string DecryptedSubscriptionKey
			{
				get { return SubscriptionKey == null ? null : DPAPIHelper.Decrypt(SubscriptionKey, DPAPIHelper.Store.Machine); }
				set { SubscriptionKey = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.Machine); }
			}

			public string CategoryId;
			public List<string> Languages;
			/// <summary>
			/// Stored as a number and cast to FormattingAndTagUsageOption on migration, so enum
			/// member order must not change.
			/// </summary>
			public int FormattingAndTagUsage;
			public string Location;
		}

		public enum FormattingAndTagUsageOption
		{
			/// <summary>
			/// No formatting or tag use in translation. Text will be served to user in plaintext.
			/// </summary>
			Plaintext,

			/// <summary>
			/// We allow tags in return sent to rentaZo, just remove their tags and use ours.
			/// </summary>
			OnlyFormatting,

			/// <summary>
			/// We allow tags in return by Microsoft. Theirs are treated as unmovable asian tags, but users can also rely on our formatting too.
			/// </summary>
			BothFormattingAndTag,
		}

		public enum RequestFormattingOptions
		{
			HTML,
			XML,
		}

		/// <summary>
		/// The service names Chinese variants by script, the workbench by region; this map and the
		/// next must stay inverse to each other.
		/// </summary>
		internal static Dictionary<string, string> MSLangCodeToMQLangCodeMap = new Dictionary<string, string>()
		{
			{ "zh-Hans", "zh-CN" },
			{ "zh-Hant", "zh-TW" }
		};

		internal static Dictionary<string, string> MQLangCodeToMSLangCodeMap = new Dictionary<string, string>()
		{
			{ "zh-CN", "zh-Hans" },
			{ "zh-TW", "zh-Hant" }
		};

		public string Token;

		public DateTime TokenReceived = DateTime.MinValue;

		/// <summary>
		/// Lifetime of a cached token: five minutes after TokenReceived.
		/// </summary>
		public static readonly TimeSpan Expire = new TimeSpan(0, 5, 0);
	}
}
