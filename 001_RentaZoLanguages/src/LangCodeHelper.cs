/*
 * Reduces language codes to a three-character main code, keeps Chinese codes whole with
 * underscores in place of hyphens, and joins or splits "source:target" pairs, where a target of
 * null means only the source code.
 */
using System;

namespace RentaZo.Languages
{
	
	public static class LangCodeHelper
	{
		public static string GetMainLangCodeOrFullCodeForChinese(string langCode)
		{
			if (string.IsNullOrEmpty(langCode))
			{
				return "";
			}
			// Substring(0,3) needs at least three characters, so a two-letter code such as "es"
			// throws here; "zho-CN" becomes "zho_CN".
			if (langCode.Substring(0,3) == "zho")
			{
				langCode=langCode.Replace('-','_');
				return langCode;
			}
			return GetMainLangCode(langCode);
		}
		
		/// <summary>
		/// When the main code is "nor", the original code is kept, so ("nno", "nor") yields "nno".
		/// </summary>
		internal static string PatchNorwegian(string orgLangCode, string mainLangCode)
		{
			if (mainLangCode.Equals("nor"))
			{
				return orgLangCode;
			}
			return mainLangCode;
		}
		
		public static string GetMainLangCode(string langCode)
		{
			if (string.IsNullOrEmpty(langCode))
			{
				return "";
			}
			if ((langCode == "nnb")||(langCode == "nno"))
			{
				// This mix of Scandinavian languages can't be used in MultiTerm or Hunspell.
				// Interpret it to Norwegian, which can be used in both MultiTerm and Hunspell.
				return "nor";
			}
			// Any other code is cut to its first three characters, so "fra-CH" gives "fra".
			return langCode.Substring(0,3);
		}
		
		public static string GetCombinedCode(string srcLangMain, string trgLangMain)
		{
			if (trgLangMain == null)
			{
				return srcLangMain;
			}
			return srcLangMain + ":" + trgLangMain;
		}
		
		public static void SplitCombinedCode(string combinedCode, out string srcLangMain, out string trgLangMain)
		{
			if (combinedCode.Contains(":"))
			{
				// "eng:deu" gives "eng" and "deu"; any text after a second colon is dropped.
				string[] _tmp=combinedCode.Split(new char[] {':'});
				srcLangMain=_tmp[0];
				trgLangMain=_tmp[1];
				return;
			}
			srcLangMain=combinedCode;
			trgLangMain=null;
		}
	}
} 
