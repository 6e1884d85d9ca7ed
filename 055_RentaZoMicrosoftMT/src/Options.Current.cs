/*
 * Holds process-wide settings for the translator plugin. They are loaded lazily from an XML file
 * on the first read of Instance and written back by Save. Persisted fields travel through the
 * nested SerialOptions, while the token, its receipt time and the language maps exist only in
 * memory. The secret is kept encrypted with the machine DPAPI store and is decrypted on every read
 * of Secret.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Bridarix.Utils;
using Bridarix.Utils.GUI;
using Bridarix.Utils.Security;
using RentaZo.MTInterfaces;
using RentaZo.Common;

namespace RentaZo.MicrosoftMT
{
	public class Options
	{
        #region public properties

        public bool PluginConfigured
        {
            get
            {
                // Checks for null only, so an empty language list still counts as configured.
                return Id != null && Secret != null && Languages != null;
            }
        }

        public string Secret
        {
            get
            {
                if (secret == null)
                    return null;
                return DPAPIHelper.Decrypt(secret, DPAPIHelper.Store.Machine);
            }
            set
            {
                secret = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.Machine);
            }
        }

        #endregion public properties

        #region members

        public bool PluginEnabled = false;
        public string Id = "";
        public string CategoryID;
		private string secret; 
		public string Token;
        public List<string> Languages = new List<string>();
        /// <summary>
        /// MinValue makes the first expiry check in GetTokenString request a token.
        /// </summary>
        public DateTime TokenReceived = DateTime.MinValue;
        private static string fileName = "MicrosoftMTSettings.xml";

        /// <summary>
        /// The two maps are inverses that cover only the Chinese variants. Session uses the
        /// host-to-service direction, and any code not in the map passes through unchanged.
        /// </summary>
        internal static Dictionary<string, string> MSLangCodeToMQLangCodeMap = new Dictionary<string, string>()
        {
            {"zh-CHS", "zh-CN"},
            {"zh-CHT", "zh-TW"}
        };
        internal static Dictionary<string, string> MQLangCodeToMSLangCodeMap = new Dictionary<string, string>()
        {
            {"zh-CN", "zh-CHS"},
            {"zh-TW", "zh-CHT"}
        };


        public static readonly TimeSpan Expire = new TimeSpan(0,5,0);

		#endregion members

		private Options()
		{}

        #region singleton implementation

        private static Options instance = null;

		/// <summary>
		/// The first read loads the settings from disk, and later reads return that same object.
		/// </summary>
		public static Options Instance
		{
			get
			{
				if (instance == null)
					instance = load();
				return instance;
			}
		}

		#endregion singleton implementation

		#region configuration loading

		private static string configDir
		{
			get
			{
				// Non-interactive runs keep settings in the common application data folder, and
				// interactive runs use the current user's application data folder.
				if (AppDefines.RunningInNonInteractiveEnvironment)
					return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo Server\\Plugins");
				else
					return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo\\Plugins");
			}
		}

		private static string fullFileName
		{
			get
			{
				return Path.Combine(configDir, fileName);
			}
		}

		/// <summary>
		/// Any exception while reading or deserializing the file is swallowed, and a null result is
		/// ignored. Either way the defaults remain: plugin disabled, empty language list and no
		/// secret.
		/// </summary>
		private static Options load()
		{
			Options options = new Options();

			try
			{
				SerialOptions serialOptions = SerializationHelper.DeserializeXML<SerialOptions>(fullFileName);

				if (serialOptions != null)
				{
					options.PluginEnabled = serialOptions.PluginEnabled;
					options.Id = serialOptions.Id;
					// The stored value goes straight into the encrypted field, bypassing the
					// Secret setter, so it is not encrypted a second time.
					options.secret = serialOptions.Secret;
					options.Languages = serialOptions.Languages;
					options.CategoryID = serialOptions.CategoryId;
				}
			}
			catch (Exception)
			{}

			return options;
		}

		/// <summary>
		/// Creates the folder if needed, writes the persisted fields, then notifies the host that
		/// plugin availability changed. For that, PluginDirector.environment must already be set.
		/// </summary>
		public void Save()
		{
			SerialOptions serialOptions = new SerialOptions();

			serialOptions.PluginEnabled = this.PluginEnabled;
			serialOptions.Id = this.Id;
			serialOptions.Secret = this.secret;
            serialOptions.Languages = this.Languages;
			serialOptions.CategoryId = this.CategoryID;

			if (!Directory.Exists(configDir))
				Directory.CreateDirectory(configDir);

			SerializationHelper.SerializeXML(serialOptions, fullFileName);

			PluginDirector.environment.PluginAvailabilityChanged();
		}

		public class SerialOptions
		{
			public bool PluginEnabled;
			public string Id;
			public string Secret;
			public List<string> Languages;
			public string CategoryId;

			internal SerialOptions()
			{}
		}

		#endregion configuration loading
	}
}
