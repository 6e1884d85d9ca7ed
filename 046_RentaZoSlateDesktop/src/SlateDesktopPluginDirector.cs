/*
 * Entry point the host uses for this plugin. It reports capabilities, creates engines and the
 * settings dialog, decides from the configured engine name whether a language pair is supported,
 * and migrates an older settings file. One SlateDesktopCode created in the constructor is shared
 * by every engine and dialog from this director. The Environment setter also hands the environment
 * to LocalizationHelper, on which every localized text and raised error depends.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.SlateDesktop
{
    public class SlateDesktopPluginDirector : PluginDirectorBase, IModule, IPluginSettingsMigrator
    {
        public const string PluginId = "SlateDesktop";
        private IEnvironment environment;
        private SlateDesktopCode implementation;

        public SlateDesktopPluginDirector()
        {
            // The constructor may read the location file before any environment has been set.
            implementation = new SlateDesktopCode(new ErrorFactory());
        }

        public void Cleanup()
        {
        }

        public void Initialize(IModuleEnvironment env)
        {
        }

        public bool IsActivated
        {
            // True whenever the location file exists, checked anew on each read.
            get { return implementation.SlateDesktopInstalled; }
        }

        public override bool InteractiveSupported
        {
            get { return true; }
        }

        public override bool BatchSupported
        {
            get { return true; }
        }

        public override string PluginID
        {
            get { return PluginId; }
        }

        public override string FriendlyName
        {
            get { return "Slate Desktop"; }
        }

        public override string CopyrightText
        {
            get { return "Copyright (c) 2016 Sample Vendor"; }
        }

        public override Image DisplayIcon
        {
            get { return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.SlateDesktop.SlateDesktopIcon.png")); }
        }

        public override IEnvironment Environment
        {
            set
            {
                this.environment = value;
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        public override bool StoringTranslationSupported
        {
            get
            {
                return false;
            }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            // Engine names start with source and target codes separated by dashes:
            // en_US-de-general splits into en_US, de and general. A missing or dashless name gives
            // fewer than two parts and no support.
            string[] engineLangCodes = (new SlateDesktopOptions(args.PluginSettings).GeneralSettings.SlateDesktopEngine ?? string.Empty).Split(new[] { '-' }, 3);
            if (engineLangCodes.Length < 2)
            {
                return false;
            }
            string srcLangCode = engineLangCodes[0];
            string trgLangCode = engineLangCodes[1];
            return matchesLangAndCountry(args.SourceLangCode, srcLangCode)
                && matchesLangAndCountry(args.TargetLangCode, trgLangCode);
        }

        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            return new SlateDesktopEngine(implementation, new SlateDesktopOptions(args.PluginSettings));
        }

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            using (SlateDesktopOptionsForm theForm = new SlateDesktopOptionsForm(
                new SlateDesktopOptions(settings), implementation, environment))
            {
                if (theForm.ShowDialog(parentForm) == DialogResult.OK)
                {
                    return theForm.Settings.GetSerializedSettings();
                }
                else
                {
                    // Cancel returns the incoming settings unchanged, so the host keeps its
                    // previous configuration.
                    return settings;
                }
            }
        }

        public PluginSettings ReadSettingsFromFile(string pluginSettingsDirectory)
        {
            // Reads the older standalone XML file and keeps only the engine name, repackaged as
            // serialized SlateDesktopOptionsGeneral; a null result or an empty name yields null.
            SlateDesktopOptions options = SerializationHelper.DeserializeXMLFallbackToNullOnError<SlateDesktopOptions>(Path.Combine(pluginSettingsDirectory, "SlateDesktopSettings.xml"));

            if (options != null && !string.IsNullOrEmpty(options.SlateDesktopEngine))
            {
                return new PluginSettings(SerializationHelper.SerializeAsXmlString(new SlateDesktopOptionsGeneral() { SlateDesktopEngine = options.SlateDesktopEngine }));
            }

            return null;
        }
        
        /// <summary>
        /// Compares case-insensitively first; otherwise the engine's two-letter code is turned into
        /// a three-letter code and compared with the host code through LanguageHelper.Similar.
        /// </summary>
        private bool matchesLangCode(string rentazoLang, string slateLang)
        {
            if (rentazoLang.ToLower() == slateLang.ToLower())
            {
                return true;
            }
            string rentazoLangIso3 = Addins.Common.Utils.LanguageHelper
                .GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(slateLang);
            if (rentazoLangIso3 == null && slateLang == "zh")
            {
                // Special hack because we need Simplified vs. Traditional distinction (on rentaZo side)
                // but Slate Desktop has just "zh" (and MaGe doesn't actually understand which variant that is).
                rentazoLangIso3 = "zho";
            }
            return Addins.Common.Utils.LanguageHelper
                .Similar(rentazoLangIso3, rentazoLang);
        }

        /// <summary>
        /// Host codes use a dash between language and country, engine codes an underscore.
        /// Examples: zho-TW with zh_TW passes the Chinese check and matches TW to TW. eng with
        /// en_US matches any country if the languages match. eng-GB with en_US fails on GB versus
        /// US.
        /// </summary>
        private bool matchesLangAndCountry(string rentazoCode, string slateCode)
        {
            string[] rentazoParts = rentazoCode.Split(new[] { '-' });
            string[] slateParts = slateCode.Split(new[] { '_' });

            // HACK: Special exception for Traditional Chinese, which is zho-CN / zho-TW in rentaZo, but zh_TW in Slate Desktop!
            if (rentazoParts[0] == "zho" && slateParts[0] != "zh" ||
                rentazoParts[0] != "zho" && slateParts[0] == "zh")
            {
                return false;
            }

            if (!matchesLangCode(rentazoParts[0], slateParts[0]))
            {
                return false;
            }

            if (rentazoParts.Length == 1 && slateParts.Length == 1)
            {
                // both are language-only, so we're done
                return true;
            }
            // If any one of the arguments is language-only, it matches any country!
            // Yes, it's bad but it's how Slate Desktop works
            if (rentazoParts.Length == 1 || slateParts.Length == 1)
            {
                return true;
            }

            // Countries are compared case-insensitively, so zh_tw matches zho-TW.
            return rentazoParts[1].ToLower() == slateParts[1].ToLower();
        }
    }
}
