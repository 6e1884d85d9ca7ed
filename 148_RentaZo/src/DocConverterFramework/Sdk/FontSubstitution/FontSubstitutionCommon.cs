using System.Linq;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// The rules the converters share for font substitution on export.
	/// </summary>
	public class FontSubstitutionCommon
	{
		/// <summary>
		/// True when the settings substitute some font for the target language of the pair; the
		/// provider then gives the replacement of each font.
		/// </summary>
		public bool ShouldFontSubstitutionBeDone(FontSubstitutionData fontSubstitutionData, LanguagePair languagePair, out SubstitutionFontNameProvider substitutionFontNameProvider)
		{
			substitutionFontNameProvider = null;
			if (fontSubstitutionData == null || fontSubstitutionData.IsEmpty)
				return false;
			string targetCode = languagePair.Target.LangCode;
			var language = FontSubstitutionData.AllLanguagesWithScriptFamilies.Where(l => l.LanguageCode == targetCode).ToList();
			if (language.Count == 0)
				return false;
			FstScriptFamily family = fontSubstitutionData.GetScriptFamily(language[0].ScriptFamilyNameEnum);
			substitutionFontNameProvider = new SubstitutionFontNameProvider(family.SubstitutionFontName,
				family.SubstitutionExceptions.Where(e => e.TargetLanguageList.Contains(targetCode)).ToList());
			return substitutionFontNameProvider.HasSubstitution;
		}
	}
}
