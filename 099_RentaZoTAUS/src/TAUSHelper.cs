/*
 * Holds the plugin's process-wide state in one instance, created when the type is initialised.
 * That state is the table from RentaZo language codes to TAUS locale codes, two numeric tables
 * whose entries are resource keys resolved to localized text, and the user settings. The private
 * constructor fills the three tables. The settings stay null until Load reads TAUSSettings.xml
 * from the roaming profile, and Save writes them back, creating the folder if needed. All other
 * classes reach the settings through Instance.Settings, so Load has to come before any such
 * access.
 */
namespace RentaZo.TAUS
{
    using System.Collections.Generic;
    using System.IO;
    using Bridarix.Utils;
    using RentaZo.CoreStructures;
    using RentaZo.Common;

    internal class TAUSHelper
    {
        #region Constants

        public const int Limit = 5;

        public const string ApiUrl = "https://www.tausdata.org/api";

        public const string ApiAppKeyHeaderName = "X-TDA-App-Key";

        public const string AppKey = "YOUR_APP_KEY";

        #endregion

        #region Fields

        /// <summary>
        /// Keys are RentaZo codes and values are TAUS locales, and many keys can share a value; for
        /// example, "eng-IE" and "eng-NZ" both give "en-US". The default comparer makes keys
        /// case-sensitive, so "ENG" is not found.
        /// </summary>
        private Dictionary<string, string> codeMapping = new Dictionary<string, string>();

        /// <summary>
        /// Stays null until Load or the Settings setter assigns it.
        /// </summary>
        private TAUSSettings settings;

        /// <summary>
        /// Industry id to resource key, resolved by GetLocalizedIndustry.
        /// </summary>
        private Dictionary<int, string> industryMapping = new Dictionary<int, string>();

        /// <summary>
        /// Content type id to resource key, resolved by GetLocalizedContentType.
        /// </summary>
        private Dictionary<int, string> contentTypeMapping = new Dictionary<int, string>();

        /// <summary>
        /// Singleton instance of the main TAUS helper
        /// </summary>
        private static readonly TAUSHelper instance = new TAUSHelper();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Dictionary.Add throws on a repeated key. A duplicate in any init method would make this
        /// constructor fail during type initialisation, and every later Instance access would then
        /// throw TypeInitializationException.
        /// </summary>
        private TAUSHelper()
        {
            this.initLangCodeMapping();
            this.initContentTypeMapping();
            this.initIndustryMapping();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter replaces the whole object. Load and Save act on whatever object is assigned
        /// at the time they run.
        /// </summary>
        public TAUSSettings Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        private string configPath
        {
            get { return Path.Combine(this.configDir, "TAUSSettings.xml"); }
        }

        private string configDir
        {
            // ApplicationData is the roaming profile folder, so the file ends up as <roaming
            // AppData>\RentaZo\Plugins\TAUSSettings.xml.
            get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "RentaZo\\Plugins"); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Unknown codes return null rather than throwing; a null argument does throw, since
        /// Dictionary rejects null keys. For example, "eng-GB" gives "en-GB", while "eng-XX" gives
        /// null instead of falling back to "eng".
        /// </summary>
        public string GetTAUSLangCode(string rentaZoLangCode)
        {
            string result;
            if (!this.codeMapping.TryGetValue(rentaZoLangCode, out result))
                return null;
            return result;
        }

        public bool IsLangSupported(string rentaZoLangCode)
        {
            // Uses the same keys as GetTAUSLangCode, so true here means that method returns a
            // non-null code.
            return this.codeMapping.ContainsKey(rentaZoLangCode);
        }

        /// <summary>
        /// Both bare codes such as "ara" and regional codes such as "ara-EG" are keys. Regions
        /// without their own TAUS locale map to the general one: "ara-JO" gives "ar-AR", while
        /// "ara-EG" keeps "ar-EG". Chinese has only regional keys, so a bare "zho" is unsupported.
        /// </summary>
        private void initLangCodeMapping()
        {
            // Arabic
            this.codeMapping.Add("ara", "ar-AR");
            this.codeMapping.Add("ara-DZ", "ar-AR");
            this.codeMapping.Add("ara-BH", "ar-AR");
            this.codeMapping.Add("ara-EG", "ar-EG");
            this.codeMapping.Add("ara-IQ", "ar-AR");
            this.codeMapping.Add("ara-JO", "ar-AR");
            this.codeMapping.Add("ara-KW", "ar-AR");
            this.codeMapping.Add("ara-LB", "ar-AR");
            this.codeMapping.Add("ara-LY", "ar-AR");
            this.codeMapping.Add("ara-MA", "ar-AR");
            this.codeMapping.Add("ara-OM", "ar-AR");
            this.codeMapping.Add("ara-QA", "ar-AR");
            this.codeMapping.Add("ara-SA", "ar-SA");
            this.codeMapping.Add("ara-SY", "ar-AR");
            this.codeMapping.Add("ara-TN", "ar-AR");
            this.codeMapping.Add("ara-AE", "ar-AE");
            this.codeMapping.Add("ara-YE", "ar-AR");
            
            // Basque
            this.codeMapping.Add("baq", "eu-ES");

            // Belarusian
            this.codeMapping.Add("bel", "be-BY");

            // Bulgarian
            this.codeMapping.Add("bul", "bg-BG");

            // Chinese
            this.codeMapping.Add("zho-HK", "zh-HK");
            this.codeMapping.Add("zho-CN", "zh-CN");
            this.codeMapping.Add("zho-TW", "zh-TW");

            // Croatian
            this.codeMapping.Add("hrv", "hr-HR");

            // Czech
            this.codeMapping.Add("cze", "cs-CZ");
            
            // Danish
            this.codeMapping.Add("dan", "da-DK");

            // Dutch
            this.codeMapping.Add("dut", "nl-NL");
            this.codeMapping.Add("dut-BE", "nl-BE");
            this.codeMapping.Add("dut-NL", "nl-NL");

            // English
            this.codeMapping.Add("eng", "en-US");
            this.codeMapping.Add("eng-AU", "en-AU");
            this.codeMapping.Add("eng-BZ", "en-US");
            this.codeMapping.Add("eng-CA", "en-CA");
            this.codeMapping.Add("eng-CB", "en-US");
            this.codeMapping.Add("eng-IE", "en-US");
            this.codeMapping.Add("eng-JM", "en-US");
            this.codeMapping.Add("eng-NZ", "en-US");
            this.codeMapping.Add("eng-PH", "en-US");
            this.codeMapping.Add("eng-ZA", "en-US");
            this.codeMapping.Add("eng-TT", "en-US");
            this.codeMapping.Add("eng-GB", "en-GB");
            this.codeMapping.Add("eng-US", "en-US");
            this.codeMapping.Add("eng-ZW", "en-US");

            // Estonian
            this.codeMapping.Add("est", "et-EE");

            // Farsi
            this.codeMapping.Add("fas", "fa-IR");

            // Finnish
            this.codeMapping.Add("fin", "fi-FI");

            // French
            this.codeMapping.Add("fre", "fr-FR");
            this.codeMapping.Add("fre-BE", "fr-BE");
            this.codeMapping.Add("fre-CA", "fr-CA");
            this.codeMapping.Add("fre-FR", "fr-FR");
            this.codeMapping.Add("fre-LU", "fr-FR");
            this.codeMapping.Add("fre-MC", "fr-FR");
            this.codeMapping.Add("fre-CH", "fr-FR");

            // German
            this.codeMapping.Add("ger", "de-DE");
            this.codeMapping.Add("ger-AT", "de-DE");
            this.codeMapping.Add("ger-DE", "de-DE");
            this.codeMapping.Add("ger-LI", "de-DE");
            this.codeMapping.Add("ger-LU", "de-DE");
            this.codeMapping.Add("ger-CH", "de-DE");
            
            // Greek
            this.codeMapping.Add("gre", "el-GR");

            // Hatian
            this.codeMapping.Add("hat", "ht-HT");
            
            // Hebrew
            this.codeMapping.Add("heb", "he-IL");
            
            // Hungarian
            this.codeMapping.Add("hun", "hu-HU");

            // Icelandic
            this.codeMapping.Add("ice", "is-IS");
            
            // Indonesian
            this.codeMapping.Add("ind", "id-ID");
            
            // Italian
            this.codeMapping.Add("ita", "it-IT");
            this.codeMapping.Add("ita-IT", "it-IT");
            this.codeMapping.Add("ita-CH", "it-IT");

            // Japanese
            this.codeMapping.Add("jpn", "ja-JP");

            // Korean
            this.codeMapping.Add("kor", "ko-KR");

            // Lativian
            this.codeMapping.Add("lav", "lv-LV");

            // Lithuanian
            this.codeMapping.Add("lit", "lt-LT");

            // Malay / Malaysia
            this.codeMapping.Add("msa", "ms-MY");

            // Maltese / Malta
            this.codeMapping.Add("mlt", "mt-MT");

            // Norwegian
            this.codeMapping.Add("nor", "no-NO");
            // Norwegian has three separate keys, each with its own TAUS locale, so "nno" and "nnb"
            // are not folded into "no-NO".
            this.codeMapping.Add("nnb", "nb-NO");
            this.codeMapping.Add("nno", "nn-NO");

            // Polish
            this.codeMapping.Add("pol", "pl-PL");

            // Portuguese
            this.codeMapping.Add("por", "pt-PT");
            this.codeMapping.Add("por-BR", "pt-BR");
            this.codeMapping.Add("por-PT", "pt-PT");

            // Rumanian
            this.codeMapping.Add("rum", "ro-RO");

            // Russian
            this.codeMapping.Add("rus", "ru-RU");

            // Slovak
            this.codeMapping.Add("slo", "sk-SK");

            // Slovene
            this.codeMapping.Add("slv", "sl-SI");

            // Spanish
            this.codeMapping.Add("spa", "es-EM");
            // Spanish traces as follows: "spa" gives "es-EM", "spa-ES" gives "es-ES", "spa-MX"
            // gives "es-MX", and the other regional keys listed here all give "es-XL".
            this.codeMapping.Add("spa-AR", "es-XL");
            this.codeMapping.Add("spa-BO", "es-XL");
            this.codeMapping.Add("spa-CL", "es-XL");
            this.codeMapping.Add("spa-CO", "es-XL");
            this.codeMapping.Add("spa-CR", "es-XL");
            this.codeMapping.Add("spa-DO", "es-XL");
            this.codeMapping.Add("spa-EC", "es-XL");
            this.codeMapping.Add("spa-SV", "es-XL");
            this.codeMapping.Add("spa-GT", "es-XL");
            this.codeMapping.Add("spa-HN", "es-XL");
            this.codeMapping.Add("spa-MX", "es-MX");
            this.codeMapping.Add("spa-NI", "es-XL");
            this.codeMapping.Add("spa-PA", "es-XL");
            this.codeMapping.Add("spa-PY", "es-XL");
            this.codeMapping.Add("spa-PE", "es-XL");
            this.codeMapping.Add("spa-PR", "es-XL");
            this.codeMapping.Add("spa-ES", "es-ES");
            this.codeMapping.Add("spa-UY", "es-XL");
            this.codeMapping.Add("spa-VE", "es-XL");

            // Swedish
            this.codeMapping.Add("swe", "sv-SE");
            this.codeMapping.Add("swe-FI", "sv-SE");
            this.codeMapping.Add("swe-SE", "sv-SE");

            // Thai
            this.codeMapping.Add("tha", "th-TH");

            // Turkish
            this.codeMapping.Add("tur", "tr-TR");

            // Ukrainian
            this.codeMapping.Add("ukr", "uk-UA");
            
            // Vietnamese
            this.codeMapping.Add("vie", "vi-VN");

            // Welsh
            this.codeMapping.Add("wel", "cy-GB");
        }
        
        private void initIndustryMapping()
        {
            // Ids 1 to 18 are contiguous. Each value is a resource key, not display text.
            this.industryMapping.Add(1, "TAUS.Industry.AutomotiveManufacturing");
            this.industryMapping.Add(2, "TAUS.Industry.ConsumerElectronics");
            this.industryMapping.Add(3, "TAUS.Industry.ComputerSoftware");
            this.industryMapping.Add(4, "TAUS.Industry.ComputerHardware");
            this.industryMapping.Add(5, "TAUS.Industry.IndustrialManufacturing");
            this.industryMapping.Add(6, "TAUS.Industry.Telecommunications");
            this.industryMapping.Add(7, "TAUS.Industry.ProfessionalAndBusinessServices");
            this.industryMapping.Add(8, "TAUS.Industry.StoresAndRetailDistribution");
            this.industryMapping.Add(9, "TAUS.Industry.IndustrialElectronics");
            this.industryMapping.Add(10, "TAUS.Industry.LegalServices");
            this.industryMapping.Add(11, "TAUS.Industry.EnergyWaterAndUtilities");
            this.industryMapping.Add(12, "TAUS.Industry.Financials");
            this.industryMapping.Add(13, "TAUS.Industry.MedicalEquipmentAndSupplies");
            this.industryMapping.Add(14, "TAUS.Industry.Healthcare");
            this.industryMapping.Add(15, "TAUS.Industry.PharmaceuticalsAndBiotechnology");
            this.industryMapping.Add(16, "TAUS.Industry.Chemicals");
            this.industryMapping.Add(17, "TAUS.Industry.UndefinedSector");
            this.industryMapping.Add(18, "TAUS.Industry.LeisureTourismAndArts");
        }

        /// <summary>
        /// An id outside the table returns null without a resource lookup. For example, 19 gives
        /// null, while 10 gives the localized string for "TAUS.Industry.LegalServices".
        /// </summary>
        public string GetLocalizedIndustry(int id)
        {
            string industryCode;
            if (this.industryMapping.TryGetValue(id, out industryCode))
                return RentaZoResourceManager.Instance.GetString(industryCode);
            return null;
        }
        
        private void initContentTypeMapping()
        {
            // These ids are not contiguous: 3 and 11 have no entry, and neither does anything
            // above 12.
            this.contentTypeMapping.Add(1, "TAUS.ContentType.InstructionsForUse");
            this.contentTypeMapping.Add(2, "TAUS.ContentType.SalesAndMarketingMaterial");
            this.contentTypeMapping.Add(4, "TAUS.ContentType.PoliciesProcessAndProcedures");
            this.contentTypeMapping.Add(5, "TAUS.ContentType.SoftwareStringsAndDocumentation");
            this.contentTypeMapping.Add(6, "TAUS.ContentType.UndefinedContentType");
            this.contentTypeMapping.Add(7, "TAUS.ContentType.NewsAnnouncementsReportsAndResearch");
            this.contentTypeMapping.Add(8, "TAUS.ContentType.Patents");
            this.contentTypeMapping.Add(9, "TAUS.ContentType.StandardsStatutesAndRegulations");
            this.contentTypeMapping.Add(10, "TAUS.ContentType.FinancialDocumentation");
            this.contentTypeMapping.Add(12, "TAUS.ContentType.SupportContent");
        }
        
        /// <summary>
        /// As with industries, unmapped ids such as 3 or 11 return null.
        /// </summary>
        public string GetLocalizedContentType(int id)
        {
            string contentTypeCode;
            if (this.contentTypeMapping.TryGetValue(id, out contentTypeCode))
                return RentaZoResourceManager.Instance.GetString(contentTypeCode);
            return null;
        }

        /// <summary>
        /// Gets singleton instance of the TAUS helper
        /// </summary>
        public static TAUSHelper Instance
        {
            // Always returns the same object, which is created once when the type is initialised.
            get { return instance; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the serializable properties from the user profile
        /// </summary>
        public void Load()
        {
            // Replaces the settings object with what is on disk, so calling Load again discards
            // unsaved in-memory changes.
            this.settings = SerializationHelper.DeserializeXMLFallbackToNullOnError<TAUSSettings>(this.configPath);

            // create new settings if any error during deserialization
            if (this.settings == null)
            {
                // After Load, Settings is never null. Either the file's contents or
                // default-constructed settings are in place.
                this.settings = new TAUSSettings();
            }
        }

        /// <summary>
        /// Serializes the settings into the user roaming profile directory.
        /// </summary>
        public void Save()
        {
            // The folder may not exist on first run. CreateDirectory also creates the intermediate
            // RentaZo folder.
            if (!Directory.Exists(this.configDir))
            {
                Directory.CreateDirectory(this.configDir);
            }

            // Overwrites the file with the whole current settings object. Callers include Cleanup,
            // the PluginEnabled setter, the options dialog's OK handler and TAUSBasicData.Save.
            SerializationHelper.SerializeXML(this.Settings, this.configPath);
        }

        #endregion
    }
}
