using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.SystranMT
{
	/// <summary>
	/// Maps the tool's language codes to the older interface's two-letter codes.
	/// </summary>
	public static class LanguageCodeHelper_v7
	{
		[SuppressMessage("Usage", "SA1308:Variable names should not be prefixed", Justification = "Used in OptionsDlg.cs")]
		public static string ConvertTo2LetterISO(string languageCode)
		{
			if (languageCode is null) {
				throw new ArgumentNullException(nameof(languageCode));
			}

			// Special cases run before the generic lookup. Any code starting with "ha" maps to
			// "ha", whatever follows.
			if (languageCode.StartsWith("ha"))
			{
				return "ha";
			}
			else if (languageCode.Equals("bos"))
			{
				return "bs";
			}
			else if (languageCode.Equals("cgl"))
			{
				return "me";
			}
			else if (languageCode.StartsWith("zho"))
			{
				return "zh";
			}
			else
			{
				return LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(languageCode);
			}
		}
	}

	public static class LanguageCodeHelper_v8
	{
		[SuppressMessage("Usage", "SA1308:Variable names should not be prefixed", Justification = "Used in OptionsDlg.cs")]
		public static string? ConvertToSystranCompatible2LetterISOCode(string languageCode, string scriptCode)
		{
			if (languageCode is null) {
				throw new ArgumentNullException(nameof(languageCode));
			}

			if (scriptCode is null) {
				throw new ArgumentNullException(nameof(scriptCode));
			}

			// Fixed exceptions where the server's code differs from the ISO lookup. They are
			// checked before the Chinese and generic paths.
			if (languageCode == "prs") {
				return "dr";
			}

			if (languageCode == "pnb") {
				return "pu";
			}

			if (languageCode == "scr" || languageCode == "scc") {
				return "sr";
			}

			if (languageCode == "tgk") {
				return "tj";
			}

			// Chinese codes take the lookup result directly, with no script suffix appended.
			if (languageCode.StartsWith("zho"))
			{
				return LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(languageCode);
			}

			if (languageCode.StartsWith("ha"))
			{
				return "ha";
			}
			else if (languageCode.Equals("bos"))
			{
				return "bs";
			}
			else if (languageCode.Equals("cgl"))
			{
				return "me";
			}

			// The code is reduced to its main language before the lookup, then the script is
			// appended. A lookup result "sr" with scriptCode "Latn" gives "sr-Latn"; an empty
			// scriptCode adds nothing.
			string langCode = LanguageHelper.GetMainLangCode(languageCode);
			string? iso2Code = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(langCode);

			// Null means there is no mapping, and callers must handle it.
			if (iso2Code is null)
			{
				return null;
			}

			return iso2Code + (scriptCode == string.Empty ? string.Empty : "-" + scriptCode);
		}

		/// <summary>
		/// Systran supported language code: 2 letter iso code + script code (for those who have it) and the exceptions
		///
		/// Script code is the second part of the code that come after minus in language codes. It is 3-letter code,
		/// which is not used and therefore not necessary
		///
		/// </summary>
		/// <param name="letter2LangCode"></param>
		/// <param name="systranSupportedLanguageCodes"></param>
		/// <returns></returns>
		public static string GetSystranCorrespondent(string letter2LangCode, List<string> systranSupportedLanguageCodes)
		{
			// Chinese depends on the server's own list, because it may offer "zh"/"zt" or
			// "zh-Hans"/"zh-Hant".
			if (letter2LangCode.StartsWith("zh"))
			{
				return GetSytranCorrespondentOfChinese(letter2LangCode, systranSupportedLanguageCodes);
			}

			if (letter2LangCode.StartsWith("ha"))
			{
				return "ha";
			}

			if (letter2LangCode == "bs-Latn")
			{
				return "bs";
			}

			if (letter2LangCode == "cg-Latn")
			{
				return "me";
			}

			return letter2LangCode;
		}

		/// <summary>
		/// sr-Latn should not be zs-Latn
		/// cz, de, el, en, es, fi, fr, hr, hu, it, ja, no, pl, pt, sr-Latn, tr
		/// sr-Cyrl, sr-Latn
		///
		/// rentaZo supports this list of Chinese languages from Systran:
		/// zh-CN, zh-HK, zh-MO, zh-SG, zh-TW
		///
		/// !For now it is 2 letter code!
		///
		/// Return Systran correspondent of Chinese
		///
		/// </summary>
		/// <param name="rentaZoLanguageCode"></param>
		/// <param name="systranSupportedLnguageCodes"></param>
		/// <returns> simplified Chinese if the Systran has more than one option </returns>
		/// <exception cref="Exception"></exception>
		public static string GetSytranCorrespondentOfChinese(string rentaZoLanguageCode, List<string> systranSupportedLnguageCodes)
		{
			// Traditional codes prefer "zt", then "zh-Hant". If neither is offered, simplified is
			// returned. When the server has no Chinese at all, this throws.
			if (rentaZoLanguageCode.StartsWith("zh"))
			{
				if (IsSimplifiedChinese(rentaZoLanguageCode))
				{
					return GetChineseSimplifiedFromSystranSupportedLanguages(systranSupportedLnguageCodes);
				}

				if (systranSupportedLnguageCodes.Contains("zt"))
				{
					return "zt";
				}

				if (systranSupportedLnguageCodes.Contains("zh-Hant"))
				{
					return "zh-Hant";
				}

				return GetChineseSimplifiedFromSystranSupportedLanguages(systranSupportedLnguageCodes);
			}

			throw new Exception("The provided rentaZo language code is not Chinese.");
		}

		private static string GetChineseSimplifiedFromSystranSupportedLanguages(List<string> systranSupportedLnguageCodes)
		{
			if (systranSupportedLnguageCodes.Contains("zh"))
			{
				return "zh";
			}

			if (systranSupportedLnguageCodes.Contains("zh-Hans"))
			{
				return "zh-Hans";
			}

			throw new Exception("Systran does not support Chinese.");
		}

		/// <summary>
		/// Only zh-CN and zh-SG count as simplified. Every other zh code, plain "zh" included,
		/// takes the traditional path.
		/// </summary>
		private static bool IsSimplifiedChinese(string langCode)
		{
			// CN - mainland China, SG - Simplified Chinese in Singapore
			if (langCode == "zh-CN" || langCode == "zh-SG")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns Systran's code equivalent to the given rentaZo code
		/// </summary>
		/// <param name="rentaZoLanguageCode"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public static string GetSytranCorrespondentOfChinese(string rentaZoLanguageCode)
		{
			// Fixed table that does not consult the server list; any other code throws.
			switch (rentaZoLanguageCode)
			{
				case "zh-HK":
				case "zh-MO":
				case "zh-TW":
					return "zt";
				case "zh-CN":
				case "zh-SG":
					return "zh";
				default:
					throw new Exception("The language code is not supported");
			}
		}

		/// <summary>
		/// Drops the first three characters: "sr-Latn" gives "Latn". Null or codes of up to two
		/// characters give an empty string.
		/// </summary>
		public static string GetScriptCode(string languageCode)
		{
			if ((languageCode?.Length ?? 0) <= 2)
			{
				return string.Empty;
			}
			Debug.Assert(languageCode != null);
			string scriptCode = languageCode!.Substring(3);

			return scriptCode;
		}
	}
}
