/*
 * Turns language codes into header-style names and builds case-insensitive lookups from both those
 * names and the codes back to codes.
 */
using System;
using RentaZo.Languages;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.Termbase.CellBased.Import.Csv.Qterm
{
	public static class LanguageMappingHelper
	{
		/// <summary>
		/// A long name such as Portuguese (Brazil) becomes Portuguese_Brazil.
		/// </summary>
		public static string GetHeaderTextForLangCode(string langCode)
		{
			var longLangName = Language.GetLongName(langCode, "en");
			StringBuilder sb = new StringBuilder(longLangName);
			sb.Replace("(", "");
			sb.Replace(")", "");
			sb.Replace(" ", "_");

			return sb.ToString();
		}

		public static Dictionary<string, string> CreateLangMappingDict(IEnumerable<string> langCodes)
		{
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var tbLangCode in langCodes)
			{
				// Add throws if two codes give the same header text ignoring case; a code becomes
				// its own key only when not already present.
				result.Add(GetHeaderTextForLangCode(tbLangCode), tbLangCode);
				if (!result.ContainsKey(tbLangCode))
					result.Add(tbLangCode, tbLangCode);
			}
			return result;
		}
	}
}
