/*
 * Exposes Amazon Translate to the host: it checks language pairs, creates engines, shows the
 * options dialog and reports the plugin's identity. IsLanguagePairSupported normalizes both
 * language codes and consults a static cache keyed by access key. On a cache miss it calls
 * SupportedLangs, which probes each language with a login test and records the outcome. The
 * Environment setter stores the host environment statically, and EditOptions later passes it to
 * the options form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.AmazonMT
{
    public class AmazonMTPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "AmazonMT";
        /// <summary>
        /// Static, so one value is shared by every director instance; it is set through Environment
        /// and read by EditOptions.
        /// </summary>
        internal static IEnvironment environment;

        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        /// <summary>
        /// A cached answer is used only when both codes are known supported (true) or either is
        /// known unsupported (false). Any other case, including a first call for this access key,
        /// probes the server through SupportedLangs.
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            Options options = new Options(args.PluginSettings);
            // Codes are reduced to the main code (full code for Chinese), underscores become
            // hyphens, three-letter ISO codes become two-letter ones, and then each is mapped to
            // Amazon's counterpart.
            string sourceLangCode = LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.SourceLangCode).Replace('_', '-');
            string targetLangCode = LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.TargetLangCode).Replace('_', '-');
            sourceLangCode = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(sourceLangCode);
            targetLangCode = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(targetLangCode);

            sourceLangCode = AmazonMTCommunicationHelper.GetAmazonCorrespondentOfRentaZoLangs(sourceLangCode);
            targetLangCode = AmazonMTCommunicationHelper.GetAmazonCorrespondentOfRentaZoLangs(targetLangCode);
            // The lock makes the cache lookup, insert and probe one atomic step across threads.
            // SupportedLangs takes the same lock again on this thread, which Monitor locks allow
            // without deadlock.
            lock (_supportedLanguagesByApiToken)
            {
                if (_supportedLanguagesByApiToken.ContainsKey(options.SecureSettings.AccessKey))
                {
                    var supportedLanguages = _supportedLanguagesByApiToken[options.SecureSettings.AccessKey].SupportedLanguages;
                    var unsupportedLanguages = _supportedLanguagesByApiToken[options.SecureSettings.AccessKey].UnsupportedLanguages;
                    if (supportedLanguages.Contains(sourceLangCode) && supportedLanguages.Contains(targetLangCode))
                    {
                        return true;
                    }
                    else if (unsupportedLanguages.Contains(sourceLangCode) || unsupportedLanguages.Contains(targetLangCode))
                    {
                        return false;
                    }
                }
                else
                {
                    // Creates the entry for this key so SupportedLangs can index it without a
                    // KeyNotFoundException.
                    _supportedLanguagesByApiToken.Add(options.SecureSettings.AccessKey, new LanguageCollection());
                }
                var supportedLangsResult = SupportedLangs(options, sourceLangCode, targetLangCode);
                if (supportedLangsResult.Contains(sourceLangCode) && supportedLangsResult.Contains(targetLangCode))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Probe results per access key, shared by all instances for the life of the process;
        /// entries are only ever added.
        /// </summary>
        private static readonly Dictionary<string, LanguageCollection> _supportedLanguagesByApiToken = new Dictionary<string, LanguageCollection>();

        /// <summary>
        /// Requires an existing cache entry for the access key. It adds each of the two codes to
        /// the supported or unsupported list, depending on its login test, and returns that key's
        /// supported list.
        /// </summary>
        private static List<string> SupportedLangs(Options options, string srcLang2letterCode, string targLang2letterCode)
        {
            lock (_supportedLanguagesByApiToken)
            {
                var list = new List<string> { srcLang2letterCode, targLang2letterCode };
                foreach (string lang2LetterCode in list)
                {
                    // Runs the test on a pool thread and blocks until it finishes; an exception
                    // from the test surfaces here wrapped in an AggregateException.
                    bool exitCode = Task.Run(() => AmazonMTCommunicationHelper.LoginTest(lang2LetterCode, options)).Result;
                    if (exitCode)
                    {
                        _supportedLanguagesByApiToken[options.SecureSettings.AccessKey].SupportedLanguages.Add(lang2LetterCode);
                    }
                    else
                    {
                        _supportedLanguagesByApiToken[options.SecureSettings.AccessKey].UnsupportedLanguages.Add(lang2LetterCode);
                    }
                }
                return _supportedLanguagesByApiToken[options.SecureSettings.AccessKey].SupportedLanguages;
            }
        }

        public override Image DisplayIcon
        {
            get
            {
                // Each read opens the embedded resource and returns a new Image.
                return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.AmazonMT.AWS_Logo.png"));
            }
        }

        public override string FriendlyName
        {
            get
            {
                return "Amazon Translate";
            }
        }

        public override string PluginID
        {
            get
            {
                return PluginId;
            }
        }

        public override string CopyrightText
        {
            get
            {
                return "Copyright © rentaZo Zrt.";
            }
        }

        public override bool BatchSupported
        {
            get
            {
                return true;
            }
        }

        public override bool InteractiveSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsActivated
        {
            get
            {
                return true;
            }
        }

        public override bool StoringTranslationSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Initialize and Cleanup are required by IModule and do nothing here.
        /// </summary>
        public void Initialize(IModuleEnvironment env)
        {
        }
        public void Cleanup()
        {
        }

        /// <summary>
        /// Uses the same normalization as IsLanguagePairSupported up to the two-letter ISO step,
        /// but without the Amazon mapping, so the engine receives ISO codes.
        /// </summary>
        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            string sourceLangCode = LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.SourceLangCode).Replace('_', '-');
            string targetLangCode = LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.TargetLangCode).Replace('_', '-');
            sourceLangCode = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(sourceLangCode);
            targetLangCode = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(targetLangCode);
            return new AmazonMTEngine(sourceLangCode, targetLangCode, new Options(args.PluginSettings));
        }

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            Options options = new Options(settings);
            // The using block disposes the form whether the dialog returns OK or not.
            using (AmazonMTOptionsForm form = new AmazonMTOptionsForm(options, environment))
            {
                if (form.ShowDialog(parentForm) == DialogResult.OK)
                {
                    return form.Settings.GetSerializedSettings();
                }
                // On cancel, the settings passed in are returned unchanged.
                return settings;
            }
        }
    }
}
