/*
 * Connects the Google Cloud Translation Advanced engine to the host. It reports fixed capability
 * flags and metadata, builds engines and the options dialog from PluginSettings, and answers
 * language-pair queries. Initialize reads an embedded skip list, hands it to the assembly loader
 * helper and hooks assembly resolution. IsLanguagePairSupported picks a selected custom model for
 * the pair and asks the Translation v3 API which languages it supports. The answer is cached in
 * two static dictionaries keyed by project id plus model id, after Google's codes are converted to
 * the host's three-letter codes, with Chinese, Serbian and Uzbek handled as special cases.
 */
using Google;
using Google.Cloud.AutoML.V1;
using Google.Cloud.Translate.V3;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RentaZo.GoogleAdvancedMT
{
    public class GoogleAdvancedMTPluginDirector : PluginDirectorBase, RentaZo.Addins.Common.Framework.IModule
    {
        public const string PluginId = "GoogleAdvancedMT";

        #region Public


        public bool IsActivated
        {
            get { return true; }
        }

        public void Cleanup()
        {
        }

        /// <summary>
        /// The embedded text resource is read one assembly name per line into a set, so duplicate
        /// lines collapse. The set and this assembly are then passed to DllLoader before the
        /// resolve handler is attached.
        /// </summary>
        public void Initialize(IModuleEnvironment env)
        {
            HashSet<string> dllNamesToSkip = new HashSet<string>();
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.GoogleAdvancedMT.EmbeddedResourcesToSkip.txt");
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream))
            {
                while (!sr.EndOfStream)
                {
                    dllNamesToSkip.Add(sr.ReadLine());
                }
            }
            GoogleAdvancedAssemblyHelper.DllLoader(dllNamesToSkip, Assembly.GetExecutingAssembly());
            // The handler is removed before it is added, so calling Initialize more than once
            // still leaves exactly one subscription from this handler.
            AppDomain.CurrentDomain.AssemblyResolve -= GoogleAdvancedAssemblyHelper.CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += GoogleAdvancedAssemblyHelper.CurrentDomain_AssemblyResolve;
        }


        public override bool BatchSupported
        {
            get { return true; }
        }

        public override string CopyrightText
        {
            get { return "Copyright © rentaZo Zrt."; }
        }


        /// <summary>
        /// Each read decodes a new Image from the embedded bitmap resource rather than returning a
        /// shared instance.
        /// </summary>
        public override Image DisplayIcon
        {
            get
            {
                var imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.GoogleAdvancedMT.Google_cloud_icon.bmp");
                return Image.FromStream(imageStream);
            }
        }

        /// <summary>
        /// The environment is kept for the options dialog and also handed to the localization
        /// singleton, so it must be set before EditOptions is called.
        /// </summary>
        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                GoogleAdvancedMTLocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        public override string FriendlyName
        {
            get { return "Google Cloud Translation Advanced plugin"; }
        }


        public override bool InteractiveSupported
        {
            get { return true; }
        }

        public override string PluginID
        {
            get { return PluginId; }
        }

        public override bool StoringTranslationSupported
        {
            get { return false; }
        }


        /// <summary>
        /// Each engine gets its own options object parsed from the settings passed for that call.
        /// </summary>
        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            return new GoogleAdvancedMTEngine(args.SourceLangCode,
                args.TargetLangCode, new GoogleAdvancedMTOptions(args.PluginSettings)
                );
        }


        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            return ShowPluginSettingForm(parentForm, settings, null);
        }
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings, Func<string, string, Control> customControlFactory)
        {
            return ShowPluginSettingForm(parentForm, settings, customControlFactory);
        }
        /// <summary>
        /// The dialog edits a fresh options object built from the incoming settings. Only an OK
        /// result returns newly serialized settings; any other result returns the original settings
        /// object unchanged. The using block disposes the dialog in both cases.
        /// </summary>
        private PluginSettings ShowPluginSettingForm(IWin32Window parentForm, PluginSettings settings, Func<string, string, Control> customControlFactory)
        {
            using (GoogleAdvancedMTPluginOptionDialog dialog = new GoogleAdvancedMTPluginOptionDialog(new GoogleAdvancedMTOptions(settings), environment, customControlFactory))
            {
                if (dialog.ShowDialog(parentForm) == DialogResult.OK)
                {
                    return dialog.GoogleAdvancedMTOptions.GetSerializedSettings();
                }
                return settings;
            }
        }


        /// <summary>
        /// The source code must be in the source list and the target code in the target list; both
        /// lists hold host-style codes. For example, "zho-CN" to "heb" passes when Google reports
        /// "zh" (or "zh-CN") and "iw".
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            GoogleAdvancedMTOptions options = new GoogleAdvancedMTOptions(args.PluginSettings);
            var nativeSupportedLanguages = SupportedLanguageCodes(options, args.SourceLangCode, args.TargetLangCode);
            var isSupported = nativeSupportedLanguages.SourceLanuages.Contains(args.SourceLangCode) && nativeSupportedLanguages.TargetLanguages.Contains(args.TargetLangCode);
            return isSupported;
        }
        #endregion

        #region Private & Internal

        #region Fields

        /// <summary>
        /// Null until the host assigns Environment; it is passed as is to the options dialog.
        /// </summary>
        private IEnvironment environment;
        #endregion

        #region Methods
        /// <summary>
        /// Chinese is split by script. "zho-CN" and "zho-SG" become "zh", and every other "zho-"
        /// variant, such as "zho-HK", becomes "zh-TW". All other codes go through LanguageHelper's
        /// three-to-two-letter mapping.
        /// </summary>
        private static string GetGALangCodeFromMq3LetterLangCode(string iso3LetterLangCode)
        {
            if (iso3LetterLangCode.StartsWith("zho-"))
            {
                if (iso3LetterLangCode == "zho-CN" || iso3LetterLangCode == "zho-SG")
                    return "zh";
                return "zh-TW";
            }
            return LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(iso3LetterLangCode);
        }
        /// <summary>
        /// Returns the first selected model whose source and target equal the converted codes, or
        /// null. If nothing matches and either side is "zh", that side is rewritten to "zh-CN" and
        /// the search runs once more. For example, a "zho-SG" target first searches for "zh", then
        /// for "zh-CN".
        /// </summary>
        private static GoogleCloudModel GetMatchingModel(List<GoogleCloudModel> models, string sourceLanguage, string targetLanguage)
        {
            string srcLang2Letter = GetGALangCodeFromMq3LetterLangCode(sourceLanguage);
            string trgLang2letter = GetGALangCodeFromMq3LetterLangCode(targetLanguage);

            GoogleCloudModel matchingCloudModel = models.FirstOrDefault(m => m.SourceLanguage.Equals(srcLang2Letter) && m.TargetLanguage.Equals(trgLang2letter));

            if (matchingCloudModel == null)
            {
                if (srcLang2Letter == "zh" || trgLang2letter == "zh")
                {
                    srcLang2Letter = srcLang2Letter == "zh" ? "zh-CN" : srcLang2Letter;
                    trgLang2letter = trgLang2letter == "zh" ? "zh-CN" : trgLang2letter;
                    matchingCloudModel = models.FirstOrDefault(m => m.SourceLanguage.Equals(srcLang2Letter) && m.TargetLanguage.Equals(trgLang2letter));

                }
            }
            return matchingCloudModel;
        }

        /// <summary>
        /// The lists handed out are the cached instances from the static dictionaries, not copies.
        /// </summary>
        internal class SourceAndTargetSupportedLanguages
        {
            public List<string> SourceLanuages { get; set; }
            public List<string> TargetLanguages { get; set; }
        }

        /// <summary>
        /// Static, so the cache is shared by all director instances for the process lifetime. The
        /// key is the project id alone, or the project id followed by the model id when a model
        /// matches the pair.
        /// </summary>
        static Dictionary<string, List<string>> _supportedSourceLanguagesByProjectIdAndModelName = new Dictionary<string, List<string>>();
        static Dictionary<string, List<string>> _supportedTargetLanguagesByProjectIdAndModelName = new Dictionary<string, List<string>>();

        private SourceAndTargetSupportedLanguages SupportedLanguageCodes(GoogleAdvancedMTOptions options, string sourceLanguage, string targetLanguage)
        {
            var src2Letter = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(sourceLanguage);
            var trg2Letter = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(targetLanguage);
            var model = GetMatchingModel(options.GeneralSettings.SelectedModelsList, sourceLanguage, targetLanguage);
            var key = options.SecureSettings.Credential.Project_id;
            if (model != null)
            {
                key += model.ModelId;
            }
            
            // A fetch happens when either dictionary lacks the key or holds an empty list for it.
            // An empty answer is therefore never treated as cached.
            if (!_supportedSourceLanguagesByProjectIdAndModelName.ContainsKey(key) ||
                _supportedSourceLanguagesByProjectIdAndModelName[key].Count == 0 ||
                !_supportedTargetLanguagesByProjectIdAndModelName.ContainsKey(key) ||
                _supportedTargetLanguagesByProjectIdAndModelName[key].Count == 0)
            {
                // The stored credential object is serialized back to JSON because the client
                // builder takes credentials as a JSON string. A new client is built on every cache
                // miss.
                string gcJsonCred = JsonConvert.SerializeObject(options.SecureSettings.Credential);
                var client = new TranslationServiceClientBuilder { JsonCredentials = gcJsonCred }.Build();
                List<string> supportedSourceLanguagesFromCloud = new List<string>();
                List<string> supportedTargetLanguagesFromCloud = new List<string>();
                var request = new GetSupportedLanguagesRequest
                {
                    ParentAsLocationName = new Google.Api.Gax.ResourceNames.LocationName(options.SecureSettings.Credential.Project_id, "us-central1"),
                };
                // A failure in this call propagates out of IsLanguagePairSupported, and nothing is
                // stored for the key.
                var response = client.GetSupportedLanguages(request);
                // Guards against adding the simplified Chinese codes twice when Google reports
                // both "zh" and "zh-CN". Whichever of the two comes second falls through to the
                // general branch and is converted like any other code.
                bool chinaLangCodesAdded = false;
                foreach (var supportedLanguage in response.Languages)
                {
                    if ((supportedLanguage.LanguageCode == "zh" || supportedLanguage.LanguageCode == "zh-CN") && !chinaLangCodesAdded)
                    {
                        supportedSourceLanguagesFromCloud.Add("zho-CN");
                        supportedSourceLanguagesFromCloud.Add("zho-SG");
                        supportedTargetLanguagesFromCloud.Add("zho-CN");
                        supportedTargetLanguagesFromCloud.Add("zho-SG");
                        chinaLangCodesAdded = true;
                    }
                    else if (supportedLanguage.LanguageCode == "zh-TW")
                    {
                        supportedSourceLanguagesFromCloud.Add("zho-HK");
                        supportedSourceLanguagesFromCloud.Add("zho-MO");
                        supportedSourceLanguagesFromCloud.Add("zho-TW");
                        supportedTargetLanguagesFromCloud.Add("zho-HK");
                        supportedTargetLanguagesFromCloud.Add("zho-MO");
                        supportedTargetLanguagesFromCloud.Add("zho-TW");
                    }
                    else
                    {
                        // Each reported language goes into both lists, whatever its SupportSource
                        // and SupportTarget flags say.
                        supportedSourceLanguagesFromCloud.Add(ConvertGoogleLangCodesToRentaZoLangCodes(supportedLanguage.LanguageCode));
                        supportedTargetLanguagesFromCloud.Add(ConvertGoogleLangCodesToRentaZoLangCodes(supportedLanguage.LanguageCode));
                    }
                    // Runs for every reported language after the branch above, so the extra codes
                    // are appended next to the code they derive from.
                    RefineSupportedLanguages(supportedLanguage, supportedSourceLanguagesFromCloud, supportedTargetLanguagesFromCloud);
                }
                // Plain assignment overwrites any earlier, empty entry for the same key.
                _supportedSourceLanguagesByProjectIdAndModelName[key] = supportedSourceLanguagesFromCloud;
                _supportedTargetLanguagesByProjectIdAndModelName[key] = supportedTargetLanguagesFromCloud;
            }

            return new SourceAndTargetSupportedLanguages
            {
                SourceLanuages = _supportedSourceLanguagesByProjectIdAndModelName[key],
                TargetLanguages = _supportedTargetLanguagesByProjectIdAndModelName[key]
            };
        }

        /// <summary>
        /// Only codes where LanguageHelper's default mapping is not used are listed. Some, such as
        /// "ckb" and "haw", pass through unchanged, while others map to a different three-letter
        /// form, such as "iw" to "heb".
        /// </summary>
        private static string ConvertGoogleLangCodesToRentaZoLangCodes(string googleLangCode)
        {
            switch (googleLangCode)
            {
                case "ckb": // Central Kurdish
                    return "ckb";
                case "ha": // Hausa
                    return "hau";
                case "haw": // Hawaiian
                    return "haw";
                case "iw": // Hebrew
                    return "heb";
                case "ti": // Tigrinya
                    return "tir";
                case "tg": // Tajik
                    return "tgk";
                case "tt": // Tatar
                    return "tat";
                case "om": // Afan Oromo
                    return "orm";
                default:
                    return LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(googleLangCode);
            }
        }

        /// <summary>
        /// Rewrites the glossary's language codes in place and returns the same object.
        /// </summary>
        private static GoogleCloudGlossary ConvertGlossaryLanguages(GoogleCloudGlossary glossary)
        {
            for (int i = 0; i < glossary.LanguageCodeList.Count; i++)
            {
                glossary.LanguageCodeList[i] = LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(glossary.LanguageCodeList[i]);
            }
            return glossary;
        }

        /// <summary>
        /// The extra "scr" code goes only into the source list and ignores the support flags. "uzb"
        /// is added to each list only when Google flags that direction as supported.
        /// </summary>
        private void RefineSupportedLanguages(SupportedLanguage language, List<string> sourceLanguages, List<string> targetLanguages)
        {
            if(language.LanguageCode == "sr") // scr added also for Serbian Cyrillic
            {
                sourceLanguages.Add("scr");
            }
            if (language.LanguageCode == "uz") // uzb added also for Uzbek Latin
            {
                if(language.SupportSource)
                {
                    sourceLanguages.Add("uzb");
                }
                if(language.SupportTarget)
                {
                    targetLanguages.Add("uzb");
                }
            }
        }

        #endregion
        #endregion
    }

}
