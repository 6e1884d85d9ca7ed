/*
 * Acts as the plugin entry point: it reports the plugin's identity and capabilities, edits
 * settings through a dialog, checks language pairs and creates engines. Checking a language pair
 * loads code tables from the service once per instance, and each code is converted through one
 * table and then looked up in the other. CreateEngine repeats that check, then verifies the
 * credential and the quota with the service before it builds a MiteRenEngine. The Environment
 * setter must run before EditOptions, which uses the stored environment.
 */
using RentaZo.Addins.Common.Framework;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;

namespace RentaZo.SymeTia
{
    public class MiteRenPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "MiteRen";

        private IEnvironment environment;
        private Dictionary<string, string> RentaZoAlexaLanguageCodeDictionary;
        private Dictionary<string, string> supportedLanguageDict;

        /// <summary>
        /// The code tables come from the service at the settings' address on the first language check, so a check fails
        /// if the service is unreachable.
        /// </summary>
        private void loadLanguageCodes(MiteRenSettings settings)
        {
            // The cache test looks only at supportedLanguageDict, which is assigned last. So a
            // load that fails is tried again on the next check, and once a load succeeds, later
            // settings with a different ServiceUrl still use the first tables.
            if (supportedLanguageDict != null)
                return;
            YMTService ymtSvc = new YMTService(settings.GeneralSettings.ServiceUrl);
            var langCodeDicts = ymtSvc.GetRentazoLangCodes();

            // Both keys must exist in the returned dictionaries or the check throws.
            RentaZoAlexaLanguageCodeDictionary = langCodeDicts["rentazo_alexa_lang_code_dict"];
            supportedLanguageDict = langCodeDicts["supported_languages"];
        }


        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            // The form edits a copy built from the serialized settings, so cancelling leaves the
            // caller's settings untouched.
            MiteRenSettingsForm form = new MiteRenSettingsForm(environment)
            {
                Options = new MiteRenSettings(settings)
            };

            using (form)
            {
                form.ApplyBrandedFormTitle();
                if (form.ShowDialog(parentForm) == DialogResult.OK)
                {
                    // The host is told that availability may have changed only when the dialog is
                    // confirmed, and this happens before the new serialized settings are returned.
                    environment.PluginAvailabilityChanged();
                    return form.Options.GetSerializedSettings();
                }
                else
                    return settings;
            }
        }

        public void Cleanup()
        {
        }

        public void Initialize(IModuleEnvironment env)
        {
        }

        public bool IsActivated
        {
            get { return true; }
        }

        public override bool InteractiveSupported
        {
            get { return true; }
        }

        public override bool BatchSupported
        {
            get { return true; }
        }

        public override bool StoringTranslationSupported
        {
            get { return true; }
        }

        public override string PluginID
        {
            get { return PluginId; }
        }

        public override string FriendlyName
        {
            get { return "Talrelor"; }
        }

        public override string CopyrightText
        {
            get { return "© 2026 Talrelor"; }
        }

        public override System.Drawing.Image DisplayIcon
        {
            get { return PluginImageHelper.GetDisplayIcon(); }
        }

        public override IEnvironment Environment
        {
            set { environment = value; }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            var settings = new MiteRenSettings(args.PluginSettings);
            loadLanguageCodes(settings);
            // The converter is built from the code table loaded just above, so it needs the call
            // to loadLanguageCodes to come first.
            var util = new MiteRenUtl(settings, RentaZoAlexaLanguageCodeDictionary);
            // Each host code is first reduced to its main code (or kept in full for Chinese) and
            // then converted. Only the converted value is looked up in the supported set.
            string srcLang = util.LanguageCodeConverter(Addins.Common.Utils.LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.SourceLangCode));
            string trgLang = util.LanguageCodeConverter(Addins.Common.Utils.LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.TargetLangCode));
            
            // Both converted codes must be keys in the supported set. If only one side is present,
            // the pair is reported as unsupported.
            if(supportedLanguageDict.ContainsKey(srcLang) && supportedLanguageDict.ContainsKey(trgLang))
            {
                return true; ;
            }
            else
            {
                return false; ;
            }
        }

        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            var options = new MiteRenSettings(args.PluginSettings);

            // This rebuilds the settings and may contact the service on the first check, so an
            // unreachable service fails engine creation here.
            if (!IsLanguagePairSupported(new LanguagePairSupportedParams(args.SourceLangCode, args.TargetLangCode, args.PluginSettings)))
            {
                throw new MTException("Language is not supported: CreateEngine", "Language is not supported: CreateEngine", null);
            }

            string credentialKey = options.SecureSettings.Credential;
            string username = options.GeneralSettings.Username;

            YMTService ymtSvc = new YMTService(options.GeneralSettings.ServiceUrl);
            // Both service calls are made before either result is tested. An invalid credential is
            // reported ahead of a quota failure, even when both checks fail.
            bool isValidCredential = ymtSvc.CheckCredential(credentialKey, username);
            bool isQualified = ymtSvc.CheckUserQualification(credentialKey);
            if (!isValidCredential)
            {
                throw new MTException("API Key or Username is not valid, Please contact Talrelor.", "API Key or Username is not valid, Please contact Talrelor.", null);
            }

            if (!isQualified)
            {
                throw new MTException("The quota has been exceeded, Please contact Talrelor.", "The quota has been exceeded, Please contact Talrelor.", null);
            }

            return new MiteRenEngine(args.SourceLangCode, args.TargetLangCode, options);
        }

    }
}
