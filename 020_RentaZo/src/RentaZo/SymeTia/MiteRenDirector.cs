/*
 * Registers a machine-translation plugin with the host and reports its capabilities, name, icon
 * and supported languages. Language-pair checks convert both codes through the plugin's converter,
 * reduce them to main codes and look them up in a two-entry dictionary. CreateEngine repeats that
 * check, then asks a remote service to validate the credential and the quota before building the
 * engine. EditOptions shows a settings dialog and returns the serialized settings. The Environment
 * setter must run before EditOptions, since the dialog and the availability notice both use the
 * stored environment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
namespace RentaZo.SymeTia
{
	public class MiteRenDirector : PluginDirectorBase, IModule
	{
		public void Cleanup()
		{
		}

		public void Initialize(IModuleEnvironment env)
		{
		}
	
		public bool IsActivated => true;

		public MiteRenDirector()
		{
		}

		public const string PluginId = "MiteRen";

		public override bool InteractiveSupported => true;

		public override bool BatchSupported => true;

		public override bool StoringTranslationSupported => false;

		public override string PluginID => PluginId;

		public override string FriendlyName => "Alexa Translations A.I.";

		public override string CopyrightText => "2020 (C) Alexa Translations A.I.";

		/// <summary>
		/// Reads the embedded resource and builds a new Image on each access of the property.
		/// </summary>
		public override System.Drawing.Image DisplayIcon => Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.SymeTia.logo_transparent52.png"));

		/// <summary>
		/// Only the keys are compared. For example, a pair that maps to eng and fra passes, and a
		/// pair with deu on either side fails.
		/// </summary>
		Dictionary<string, string> supportedLanguageDict = new Dictionary<string, string>() {
            { "eng", "English" },
            { "fra", "French" },
        };

        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                // Also hands the environment to the shared localization helper, so localized text
                // follows the host.
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

		private IEnvironment environment;

		public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
		{
			MiteRenUtl _MiteRenUtl = new MiteRenUtl(new MiteRenSettings(args.PluginSettings));
			// Both sides must be found in the dictionary. If either side is missing, the method
			// returns false. A same-language pair such as eng to eng also passes.
			if (supportedLanguageDict.Keys.Contains(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(_MiteRenUtl.LanguageCodeConverter(args.SourceLangCode)))
				&& supportedLanguageDict.Keys.Contains(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(_MiteRenUtl.LanguageCodeConverter(args.TargetLangCode))))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override IEngine2 CreateEngine(CreateEngineParams args)
		{
			MiteRenSettings aITSettings = new MiteRenSettings(args.PluginSettings);
			// Rejecting the pair here raises MTException before any remote service call is made.
			if (!this.IsLanguagePairSupported(new LanguagePairSupportedParams(args.SourceLangCode, args.TargetLangCode, args.PluginSettings)))
			{
				throw new MTException("Language is not supported: CreateEngine", "Language is not supported: CreateEngine", null);
			}
			var key = aITSettings.SecureSettings.Credential;
			var ystservice = new YMTService(aITSettings.GeneralSettings.ServiceUrl);
			// The credential and quota calls both run before either result is checked. When both
			// fail, the invalid-key error is the one reported.
			bool Correct_Key = ystservice.CheckCredential(key, aITSettings.GeneralSettings.Username);
			bool Qualify = ystservice.CheckUserQualification(key);
			if (!Correct_Key)
			{
				throw new MTException("API Key is not valid, Please contact Alexa Translations A.I.", "API Key is not valid, Please contact Alexa Translations A.I.", null);
			}
			else if (!Qualify)
			{
				throw new MTException("The quota has been exceeded, Please contact Alexa Translations A.I.", "The quota has been exceeded, Please contact Alexa Translations A.I.", null);
			}
			else
			{
				return new MiteRenEngine(args.SourceLangCode, args.TargetLangCode, aITSettings);
			}			
		}

		public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
		{
			MiteRenSettingsForm Alexa_TranslationsAI_SettingsFormvarForm = new MiteRenSettingsForm(environment)
			{
				Options = new MiteRenSettings(settings)
            };           
            // Disposes the form once the settings have been serialized for return.
            using (MiteRenSettingsForm aITSettingsForm = Alexa_TranslationsAI_SettingsFormvarForm)
            {
                // The host is told that availability changed only when the dialog ends with OK.
                // The settings are returned in either case.
                if (aITSettingsForm.ShowDialog(parentForm) == DialogResult.OK)
                {
                    this.environment.PluginAvailabilityChanged();
                }
                return aITSettingsForm.Options.GetSerializedSettings();
            }
		}
	}
}
