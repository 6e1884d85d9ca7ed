/*
 * Connects the host to the Microsoft translation service: it answers whether a language pair is
 * supported, creates the translation engine, shows the settings form and migrates settings from an
 * older XML file. Each entry point wraps the incoming PluginSettings in a new Options object. Pair
 * checks use a static cache of supported languages keyed by subscription key, so all instances
 * share it and the service list is fetched once per key.
 */
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.MicrosoftMTEx
{
	/// <summary>
	/// This is the main entry point for rentaZo into the plugin.
	/// </summary>
	public class PluginDirector : PluginDirectorBase, IModule, IPluginSettingsMigrator
	{
		internal static IEnvironment environment;
        /// <summary>
        /// Maps a subscription key to its list of two-letter language codes; entries are only added
        /// here, never removed.
        /// </summary>
        private static Dictionary<string, List<string>> _supportedLanguagesByToken = new Dictionary<string, List<string>>();
        public override IEnvironment Environment { set { environment = value; } }
		public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
		{
			Options options = new Options(args.PluginSettings);
			List<string> supportedLanguages = GetSupportedLanguages(options);
			// The host passes three-letter codes, but the cached list holds two-letter codes, so
			// both sides are converted before the case-insensitive lookup.
			var sourceLanguage = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(args.SourceLangCode);
			var targetLanguage = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(args.TargetLangCode);
			return supportedLanguages.Contains(sourceLanguage, StringComparer.OrdinalIgnoreCase) && supportedLanguages.Contains(targetLanguage, StringComparer.OrdinalIgnoreCase);
		}

		public static List<string> GetSupportedLanguages(Options setting)
		{
			// Settings without a secure part or key all fall into one shared cache entry.
			string key = setting.SecureSettings?.SubscriptionKey ?? string.Empty;
			if (!_supportedLanguagesByToken.ContainsKey(key))
			{
				// The fetch takes no key argument, so every cache entry is filled from the same
				// service call.
				_supportedLanguagesByToken[key] = MSMTCommunicationHelper.GetSupported2LetterMqLanguages();
			}
			return _supportedLanguagesByToken[key];
		}

		public override Image DisplayIcon
        {
            get
            {
			// Reads the embedded JPEG resource, creating a new Image on each get.
			return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.MicrosoftMTEx.MS_Translator.jpg"));
            }
        }

        public override string FriendlyName => RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.FriendlyName");

		public override string PluginID { get { return "MicrosoftMTEx"; } }

		public override string CopyrightText => RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.Copyright");

        public override bool BatchSupported { get { return true; } }

		public bool IsActivated => true;

        public override bool InteractiveSupported { get { return true; } }

        public override bool StoringTranslationSupported { get { return false; } }

		public void Initialize(IModuleEnvironment env)
        {

        }

        public void Cleanup()
        {
        }

		public override IEngine2 CreateEngine(CreateEngineParams args)
		{
			string srcMS = MSMTCommunicationHelper.GetMsCodeForMq3Letter(args.SourceLangCode);
			string trgMS = MSMTCommunicationHelper.GetMsCodeForMq3Letter(args.TargetLangCode);
			return new MSMTEngine(srcMS, trgMS, new Options(args.PluginSettings));
		}

		public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            return ShowPluginSettingsForm(parentForm, settings, null);
        }

		public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings, Func<string, string, Control> customControlFactory)
        {
            return ShowPluginSettingsForm(parentForm, settings, customControlFactory);
        }

        private PluginSettings ShowPluginSettingsForm(IWin32Window parentForm, PluginSettings settings, Func<string, string, Control> customControlFactory)
        {
            using (MSMTExOptionsForm form = new MSMTExOptionsForm(new Options(settings), customControlFactory))
            {
                // Cancelling the dialog returns the settings passed in, so earlier values survive;
                // OK returns the form's edited settings freshly serialized.
                return (form.ShowDialog(parentForm) == DialogResult.OK) ? form.Settings.GetSerializedSettings() : settings;
            }
        }

        public PluginSettings ReadSettingsFromFile(string pluginSettingsDirectory)
        {
            string optionFile = Path.Combine(pluginSettingsDirectory, "MicrosoftMTExSettings.xml");
            // A null result here means there is nothing to migrate, and the method returns null
            // below.
            Options.SerialOptions settings = SerializationHelper.DeserializeXMLFallbackToNullOnError<Options.SerialOptions>(optionFile);

            // Migration happens only when the stored key decrypts, through the machine-wide DPAPI
            // store, to a non-empty value; otherwise the method returns null.
            if (settings != null && !string.IsNullOrEmpty(settings.DecryptedSubscriptionKey))
            {
                // Only four general fields are carried over; the rest keep their defaults. The
                // stored integer is cast to the enum, so 0 becomes Plaintext, 1 OnlyFormatting and
                // 2 BothFormattingAndTag.
                OptionsGeneral generalSettings = new OptionsGeneral()
                {
                    Location = settings.Location,
                    CategoryID = settings.CategoryId,
                    FormattingAndTagUsage = (Options.FormattingAndTagUsageOption)settings.FormattingAndTagUsage,
                    Languages = settings.Languages,
                };
                OptionsSecure secureSettings = new OptionsSecure()
                {
                    SubscriptionKey = settings.DecryptedSubscriptionKey
                };
                // The decrypted key goes only into the secure part, and the other settings go into
                // the general part, each serialized as an XML string.
                return new PluginSettings(SerializationHelper.SerializeAsXmlString(generalSettings), SerializationHelper.SerializeAsXmlString(secureSettings));
            }
            return null;
        }
    }
}
