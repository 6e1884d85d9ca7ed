using System;
using System.Collections.Generic;
using System.Globalization;
using RentaZo.Languages;

namespace RentaZo.DocConverters.TTX
{
	/// <summary>
	/// Contains Language code convert functions.
	/// </summary>
	internal class TTXLanguageCodes
	{
		/// <summary>
		/// Keys are two-letter codes with an optional script subtag, matched case-sensitively; a
		/// code with no entry here falls back to its uppercased form.
		/// </summary>
		private Dictionary<string, string> fullIsoToTrados = new Dictionary<string, string>();

		/// <summary>
		/// Constructor.
		/// </summary>
		public TTXLanguageCodes()
		{
			// Each code may be added only once, since Dictionary.Add throws on a duplicate key;
			// several codes may share one Trados value.
			addFullLang("az", "AZ-LT");
			addFullLang("az-Cyrl", "AZ-CY");
			addFullLang("hr", "SH-HR");
			addFullLang("kk", "KKLO");
			addFullLang("sh", "SH-HR");
			addFullLang("sr", "SH-YU");
			addFullLang("no", "NO-NO");
			addFullLang("nb", "NO-NO");
			addFullLang("nn", "NO-NO");
		}

		/// <summary>
		/// Convert a rentaZo language code to Trados code.
		/// </summary>
		/// <param name="mqLangCode">RentaZo language code.</param>
		/// <returns>The Trados code.</returns>
		public string GetTradosCode(string mqLangCode)
		{
			// The lookup uses the converted two-letter code, so keys must be in that form, not the
			// RentaZo code passed in.
			string fullIsoCode = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(mqLangCode);

			if (fullIsoToTrados.ContainsKey(fullIsoCode))
			{
				return fullIsoToTrados[fullIsoCode];
			}

			// Unmapped codes are uppercased with the invariant culture so the result does not
			// depend on the machine's locale, for example "de" gives "DE".
			return fullIsoCode.ToUpper(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Add langiage codes.
		/// </summary>
		/// <param name="iso">RentaZo language code.</param>
		/// <param name="trados">Trados language code.</param>
		private void addFullLang(string iso, string trados)
		{
			this.fullIsoToTrados.Add(iso, trados);
		}
	}
}
