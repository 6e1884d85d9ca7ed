/*
 * Holds plugin-wide state in one shared instance. That state is the settings, loaded from and
 * saved to an XML file in the plugin settings directory. It also includes a fixed table from host
 * language codes to the API's locale codes, and tables from numeric industry and content-type ids
 * to localization keys. The tables are filled in the private constructor, so they exist as soon as
 * Instance can be read; the settings exist only after Load has run. TAUSResponse turns a parsed
 * JSON reply into a status, a reason and a list of TranslationResult items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils.Net.Proxy;
using Bridarix.Utils;
using System.Security;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;

namespace RentaZo.TAUS
{
	/// <summary>
	/// Parsed reply holding the whole-number status, the reason text and one TranslationResult for
	/// each element of the segment array, kept in array order.
	/// </summary>
	internal class TAUSResponse
	{
		public String reason { get; private set; }
		public int status { get; private set; }
		public List<TranslationResult> segment { get; private set; }

		public TAUSResponse(RentaZo.Addins.Common.Utils.JSONObject parsed)
		{
			// JSON numbers arrive as double and the cast truncates toward zero, e.g. 200.0 becomes
			// 200.
			double status = parsed.GetAsNumber("status");
			this.status = (int)status;
			reason = parsed.GetAsString("reason");
			RentaZo.Addins.Common.Utils.JSONArray segments = parsed.GetValue<RentaZo.Addins.Common.Utils.JSONArray>("segment");
			segment = new List<TranslationResult>();
			// Each element is cast to JSONObject, so an element of any other JSON kind throws
			// InvalidCastException and the response is not built.
			foreach (RentaZo.Addins.Common.Utils.JSONValue item in segments.Values)
			{
				TranslationResult res = new TranslationResult((RentaZo.Addins.Common.Utils.JSONObject)item);
				segment.Add(res);
			}
		}
	}

	class TAUSHelper
	{
		/// <summary>
		/// Created during type initialization, so the three lookup tables are built once and shared
		/// by every caller.
		/// </summary>
		private static readonly TAUSHelper instance = new TAUSHelper();

		public static TAUSHelper Instance { get { return instance; } }

		/// <summary>
		/// Host language code to API locale code; many regional variants share one locale value.
		/// </summary>
		private Dictionary<string, string> codeMapping = new Dictionary<string, string>();
		private Dictionary<int, string> industryMapping = new Dictionary<int, string>();
		private Dictionary<int, string> contentTypeMapping = new Dictionary<int, string>();

		/// <summary>
		/// Null until Load runs. Readers of Settings depend on Load having been called first, and
		/// Save before Load throws because configDir is still null.
		/// </summary>
		TAUSSettings settings;
		string configDir;

		public TAUSSettings Settings { get => settings; set => settings = value; }

		/// <summary>
		/// Recomputed on every read from configDir, so it always points into the directory passed
		/// to the most recent Load.
		/// </summary>
		private string configPath => Path.Combine(configDir, "TAUSSettings.xml");

		public const int Limit = 5;
		public const string ApiUrl = "https://data-app.taus.net/api";
		public const string ApiAppKeyHeaderName = "X-TDA-App-Key";
		public const string AppKey = "YOUR_APP_KEY";

		/// <summary>
		/// Each call fills only its own dictionary, so their order does not matter.
		/// </summary>
		private TAUSHelper()
		{
			initLangCodeMapping();
			initContentTypeMapping();
			initIndustryMapping();
		}

		/// <summary>
		/// Loads the settings from the plugin's settings directory.
		/// </summary>
		/// <param name="pluginSettingsDirectory">Your add-in's <code>%APPDATA%</code> special directory where you can save/load settings.</param>
		public void Load(string pluginSettingsDirectory)
		{
			// Stored before deserializing so that a later Save writes back to the same file.
			this.configDir = pluginSettingsDirectory;
			settings = SerializationHelper.DeserializeXMLFallbackToNullOnError<TAUSSettings>(configPath);
			// When the deserializer gives null, default settings are used, so Settings is never
			// null after Load.
			if (settings == null)
			{
				settings = new TAUSSettings();
			}
		}

		/// <summary>
		/// Persists the configuration to disk.
		/// </summary>
		public void Save()
		{
			// The directory is created on demand so the first Save into a fresh settings directory
			// can still write the file.
			if (!Directory.Exists(configDir))
			{
				Directory.CreateDirectory(configDir);
			}
			SerializationHelper.SerializeXML(settings, configPath);
		}

		#region LanguageCode conversions

		/// <summary>
		/// Get TAUS language code from rentaZo language code.
		/// </summary>
		/// <param name="rentaZoLangCode">rentaZo language code</param>
		/// <returns>TAUS language code</returns>
		public string GetTAUSLangCode(string rentaZoLangCode)
		{
			string res;
			// Lookup uses the default ordinal, case-sensitive comparer: "eng-GB" gives "en-GB",
			// while "ENG-GB" or an unlisted variant gives null. A null code throws
			// ArgumentNullException.
			if (codeMapping.TryGetValue(rentaZoLangCode, out res)) { return res; }
			else { return null; }
		}

		/// <summary>
		/// Checks if rentaZo language is supported by plugin
		/// </summary>
		/// <param name="rentaZoLangCode">rentaZo language code</param>
		/// <returns>true if language is supported</returns>
		public bool IsLangSupported(string rentaZoLangCode)
		{
			// Same exact-key test as GetTAUSLangCode, so a code is supported exactly when that
			// method returns non-null; null throws the same way.
			return codeMapping.ContainsKey(rentaZoLangCode);
		}

		/// <summary>
		/// Initializes language code mapping dictionary.
		/// </summary> 
		private void initLangCodeMapping()
		{
			// Keys must stay unique, because Dictionary.Add throws on a duplicate and, run from
			// the static instance's constructor, that would make the whole type unusable. Variants
			// without a locale of their own fall back to a broader one, e.g. ara-IQ gives ar-AR
			// and spa-PE gives es-XL, while ara-EG, spa-MX and spa-ES keep their own.
			codeMapping.Add("ara", "ar-AR");
			codeMapping.Add("ara-DZ", "ar-AR");
			codeMapping.Add("ara-BH", "ar-AR");
			codeMapping.Add("ara-EG", "ar-EG");
			codeMapping.Add("ara-IQ", "ar-AR");
			codeMapping.Add("ara-JO", "ar-AR");
			codeMapping.Add("ara-KW", "ar-AR");
			codeMapping.Add("ara-LB", "ar-AR");
			codeMapping.Add("ara-LY", "ar-AR");
			codeMapping.Add("ara-MA", "ar-AR");
			codeMapping.Add("ara-OM", "ar-AR");
			codeMapping.Add("ara-QA", "ar-AR");
			codeMapping.Add("ara-SA", "ar-SA");
			codeMapping.Add("ara-SY", "ar-AR");
			codeMapping.Add("ara-TN", "ar-AR");
			codeMapping.Add("ara-AE", "ar-AE");
			codeMapping.Add("ara-YE", "ar-AR");
			codeMapping.Add("baq", "eu-ES");
			codeMapping.Add("bel", "be-BY");
			codeMapping.Add("bul", "bg-BG");
			codeMapping.Add("zho-HK", "zh-HK");
			codeMapping.Add("zho-CN", "zh-CN");
			codeMapping.Add("zho-TW", "zh-TW");
			codeMapping.Add("hrv", "hr-HR");
			codeMapping.Add("cze", "cs-CZ");
			codeMapping.Add("dan", "da-DK");
			codeMapping.Add("dut", "nl-NL");
			codeMapping.Add("dut-BE", "nl-BE");
			codeMapping.Add("dut-NL", "nl-NL");
			codeMapping.Add("eng", "en-US");
			codeMapping.Add("eng-AU", "en-AU");
			codeMapping.Add("eng-BZ", "en-US");
			codeMapping.Add("eng-CA", "en-CA");
			codeMapping.Add("eng-CB", "en-US");
			codeMapping.Add("eng-IE", "en-US");
			codeMapping.Add("eng-JM", "en-US");
			codeMapping.Add("eng-NZ", "en-US");
			codeMapping.Add("eng-PH", "en-US");
			codeMapping.Add("eng-ZA", "en-US");
			codeMapping.Add("eng-TT", "en-US");
			codeMapping.Add("eng-GB", "en-GB");
			codeMapping.Add("eng-US", "en-US");
			codeMapping.Add("eng-ZW", "en-US");
			codeMapping.Add("est", "et-EE");
			codeMapping.Add("fas", "fa-IR");
			codeMapping.Add("fin", "fi-FI");
			codeMapping.Add("fre", "fr-FR");
			codeMapping.Add("fre-BE", "fr-BE");
			codeMapping.Add("fre-CA", "fr-CA");
			codeMapping.Add("fre-FR", "fr-FR");
			codeMapping.Add("fre-LU", "fr-FR");
			codeMapping.Add("fre-MC", "fr-FR");
			codeMapping.Add("fre-CH", "fr-FR");
			codeMapping.Add("ger", "de-DE");
			codeMapping.Add("ger-AT", "de-DE");
			codeMapping.Add("ger-DE", "de-DE");
			codeMapping.Add("ger-LI", "de-DE");
			codeMapping.Add("ger-LU", "de-DE");
			codeMapping.Add("ger-CH", "de-DE");
			codeMapping.Add("gre", "el-GR");
			codeMapping.Add("hat", "ht-HT");
			codeMapping.Add("heb", "he-IL");
			codeMapping.Add("hun", "hu-HU");
			codeMapping.Add("ice", "is-IS");
			codeMapping.Add("ind", "id-ID");
			codeMapping.Add("ita", "it-IT");
			codeMapping.Add("ita-IT", "it-IT");
			codeMapping.Add("ita-CH", "it-IT");
			codeMapping.Add("jpn", "ja-JP");
			codeMapping.Add("kor", "ko-KR");
			codeMapping.Add("lav", "lv-LV");
			codeMapping.Add("lit", "lt-LT");
			codeMapping.Add("msa", "ms-MY");
			codeMapping.Add("mlt", "mt-MT");
			codeMapping.Add("nor", "no-NO");
			codeMapping.Add("nnb", "nb-NO");
			codeMapping.Add("nno", "nn-NO");
			codeMapping.Add("pol", "pl-PL");
			codeMapping.Add("por", "pt-PT");
			codeMapping.Add("por-BR", "pt-BR");
			codeMapping.Add("por-PT", "pt-PT");
			codeMapping.Add("rum", "ro-RO");
			codeMapping.Add("rus", "ru-RU");
			codeMapping.Add("slo", "sk-SK");
			codeMapping.Add("slv", "sl-SI");
			codeMapping.Add("spa", "es-EM");
			codeMapping.Add("spa-AR", "es-XL");
			codeMapping.Add("spa-BO", "es-XL");
			codeMapping.Add("spa-CL", "es-XL");
			codeMapping.Add("spa-CO", "es-XL");
			codeMapping.Add("spa-CR", "es-XL");
			codeMapping.Add("spa-DO", "es-XL");
			codeMapping.Add("spa-EC", "es-XL");
			codeMapping.Add("spa-SV", "es-XL");
			codeMapping.Add("spa-GT", "es-XL");
			codeMapping.Add("spa-HN", "es-XL");
			codeMapping.Add("spa-MX", "es-MX");
			codeMapping.Add("spa-NI", "es-XL");
			codeMapping.Add("spa-PA", "es-XL");
			codeMapping.Add("spa-PY", "es-XL");
			codeMapping.Add("spa-PE", "es-XL");
			codeMapping.Add("spa-PR", "es-XL");
			codeMapping.Add("spa-ES", "es-ES");
			codeMapping.Add("spa-UY", "es-XL");
			codeMapping.Add("spa-VE", "es-XL");
			codeMapping.Add("swe", "sv-SE");
			codeMapping.Add("swe-FI", "sv-SE");
			codeMapping.Add("swe-SE", "sv-SE");
			codeMapping.Add("tha", "th-TH");
			codeMapping.Add("tur", "tr-TR");
			codeMapping.Add("ukr", "uk-UA");
			codeMapping.Add("vie", "vi-VN");
			codeMapping.Add("wel", "cy-GB");
		}
		#endregion

		#region Industry and content type helpers

		private void initIndustryMapping()
		{
			// Ids map to resource keys rather than display text; GetLocalizedIndustry resolves the
			// text through the resource manager on each call.
			industryMapping.Add(1, "TAUS.Industry.AutomotiveManufacturing");
			industryMapping.Add(2, "TAUS.Industry.ConsumerElectronics");
			industryMapping.Add(3, "TAUS.Industry.ComputerSoftware");
			industryMapping.Add(4, "TAUS.Industry.ComputerHardware");
			industryMapping.Add(5, "TAUS.Industry.IndustrialManufacturing");
			industryMapping.Add(6, "TAUS.Industry.Telecommunications");
			industryMapping.Add(7, "TAUS.Industry.ProfessionalAndBusinessServices");
			industryMapping.Add(8, "TAUS.Industry.StoresAndRetailDistribution");
			industryMapping.Add(9, "TAUS.Industry.IndustrialElectronics");
			industryMapping.Add(10, "TAUS.Industry.LegalServices");
			industryMapping.Add(11, "TAUS.Industry.EnergyWaterAndUtilities");
			industryMapping.Add(12, "TAUS.Industry.Financials");
			industryMapping.Add(13, "TAUS.Industry.MedicalEquipmentAndSupplies");
			industryMapping.Add(14, "TAUS.Industry.Healthcare");
			industryMapping.Add(15, "TAUS.Industry.PharmaceuticalsAndBiotechnology");
			industryMapping.Add(16, "TAUS.Industry.Chemicals");
			industryMapping.Add(17, "TAUS.Industry.UndefinedSector");
			industryMapping.Add(18, "TAUS.Industry.LeisureTourismAndArts");
		}

		public string GetLocalizedIndustry(int id)
		{
			string langKey;
			// Unknown ids such as 0 or 19 return null instead of throwing.
			if (industryMapping.TryGetValue(id, out langKey)) { return RentaZoResourceManager.Instance.GetString(langKey); }
			else { return null; }
		}

		private void initContentTypeMapping()
		{
			// The ids are not contiguous: 3 and 11 have no entry, so GetLocalizedContentType
			// returns null for them just as for out-of-range ids.
			contentTypeMapping.Add(1, "TAUS.ContentType.InstructionsForUse");
			contentTypeMapping.Add(2, "TAUS.ContentType.SalesAndMarketingMaterial");
			contentTypeMapping.Add(4, "TAUS.ContentType.PoliciesProcessAndProcedures");
			contentTypeMapping.Add(5, "TAUS.ContentType.SoftwareStringsAndDocumentation");
			contentTypeMapping.Add(6, "TAUS.ContentType.UndefinedContentType");
			contentTypeMapping.Add(7, "TAUS.ContentType.NewsAnnouncementsReportsAndResearch");
			contentTypeMapping.Add(8, "TAUS.ContentType.Patents");
			contentTypeMapping.Add(9, "TAUS.ContentType.StandardsStatutesAndRegulations");
			contentTypeMapping.Add(10, "TAUS.ContentType.FinancialDocumentation");
			contentTypeMapping.Add(12, "TAUS.ContentType.SupportContent");
		}

		public string GetLocalizedContentType(int id)
		{
			string langKey;
			if (contentTypeMapping.TryGetValue(id, out langKey)) { return RentaZoResourceManager.Instance.GetString(langKey); }
			else { return null; }
		}

		#endregion
	}
}
