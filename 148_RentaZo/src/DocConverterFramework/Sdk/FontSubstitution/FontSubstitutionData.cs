using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// Font substitution settings (a project resource): the fonts known to the settings, the exceptions, and
	/// the substitution font for each script family. Stored as XML and sent with the export information.
	/// </summary>
	public class FontSubstitutionData : IDataWithTimestamp
	{
		public DateTime Timestamp { get; set; }

		private List<string> fontNameList;

		public List<FstExceptions> exceptionList;

		public List<ScriptToSubstitutionFont> scriptsToSubstitutionFontNameList;

		public List<string> FontNameList
		{
			get { return fontNameList; }
			set { fontNameList = value; }
		}

		public object Data => this;

		/// <summary>
		/// For (de)serialization; the lists are filled by the serializer or by InitializeEmptyFields.
		/// </summary>
		public FontSubstitutionData()
		{
		}

		/// <summary>
		/// New settings: empty ones have no script families; others list every script family with no
		/// substitution font chosen yet.
		/// </summary>
		public FontSubstitutionData(bool empty)
		{
			InitializeEmptyFields();
			if (!empty)
				scriptsToSubstitutionFontNameList.AddRange(Enum.GetValues(typeof(ScriptFamiliesEnum)).Cast<ScriptFamiliesEnum>()
					.Select(f => new ScriptToSubstitutionFont { ScriptFamilyNameEnum = f }));
		}

		public static FontSubstitutionData CreateEmptyData()
		{
			return new FontSubstitutionData(true);
		}

		/// <summary>
		/// Every language that the program knows (RentaZo.Languages) with the script family of its writing
		/// system; languages of the Latin alphabet are the default.
		/// </summary>
		public static IEnumerable<(string LanguageCode, ScriptFamiliesEnum ScriptFamilyNameEnum)> AllLanguagesWithScriptFamilies =>
			RentaZo.Languages.LanguageData.LanguageDataItems.Select(l => (l.IsoCode3Letter, ScriptFamilyOf(l.IsoCode3Letter)));

		private static ScriptFamiliesEnum ScriptFamilyOf(string code)
		{
			if (RentaZo.Languages.LanguageData.IsJapanese(code)) return ScriptFamiliesEnum.Japanese;
			if (RentaZo.Languages.LanguageData.IsKorean(code)) return ScriptFamiliesEnum.Korean;
			if (RentaZo.Languages.LanguageData.IsChinese(code))
				return RentaZo.Languages.LanguageData.IsChineseTraditional(code) ? ScriptFamiliesEnum.ChineseTraditional : ScriptFamiliesEnum.ChineseSimplified;
			switch (code.Split('-')[0])
			{
				case "ara": case "fas": case "urd": return ScriptFamiliesEnum.Arabic;
				case "heb": case "yid": return ScriptFamiliesEnum.Hebrew;
				case "gre": return ScriptFamiliesEnum.Greek;
				case "rus": case "ukr": case "bul": case "scc": case "bel": case "mac": case "kaz": return ScriptFamiliesEnum.Cyrillic;
				case "hin": case "mar": case "nep": return ScriptFamiliesEnum.Devanagari;
				case "tha": return ScriptFamiliesEnum.Thai;
				case "arm": return ScriptFamiliesEnum.Armenian;
				case "geo": return ScriptFamiliesEnum.Georgian;
				default: return ScriptFamiliesEnum.Latin;
			}
		}

		/// <summary>
		/// True when the settings substitute nothing: no exception and no script family with a font.
		/// </summary>
		public bool IsEmpty =>
			(exceptionList == null || exceptionList.Count == 0)
			&& (scriptsToSubstitutionFontNameList == null || scriptsToSubstitutionFontNameList.All(s => string.IsNullOrEmpty(s.SubstitutionFontName)));

		/// <summary>
		/// The substitution font of a script family and the exceptions for the languages of that family.
		/// </summary>
		public FstScriptFamily GetScriptFamily(ScriptFamiliesEnum scriptFamily)
		{
			var languages = new HashSet<string>(AllLanguagesWithScriptFamilies.Where(l => l.ScriptFamilyNameEnum == scriptFamily).Select(l => l.LanguageCode));
			return new FstScriptFamily
			{
				SubstitutionFontName = scriptsToSubstitutionFontNameList?.FirstOrDefault(s => s.ScriptFamilyNameEnum == scriptFamily)?.SubstitutionFontName,
				SubstitutionExceptions = (exceptionList ?? new List<FstExceptions>()).Where(e => e.TargetLanguageList != null && e.TargetLanguageList.Any(languages.Contains)).ToList()
			};
		}

		/// <summary>
		/// Replaces lists missing after deserialization with empty ones.
		/// </summary>
		public void InitializeEmptyFields()
		{
			fontNameList = fontNameList ?? new List<string>();
			exceptionList = exceptionList ?? new List<FstExceptions>();
			scriptsToSubstitutionFontNameList = scriptsToSubstitutionFontNameList ?? new List<ScriptToSubstitutionFont>();
		}
	}
}
