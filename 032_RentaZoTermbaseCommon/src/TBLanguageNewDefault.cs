using System;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The case sensitivity and prefix matching new terms of a language get, as TBInfo carries them.
	/// </summary>
	[Serializable]
	public class TBLanguageNewDefault
	{
		public string Language;
		public TBCaseSense CaseSensitivity;
		public TBPartialMatch PrefixMatching;

		public TBLanguageNewDefault(string language, TBCaseSense caseSensitivity, TBPartialMatch prefixMatching)
		{
			Language = language;
			CaseSensitivity = caseSensitivity;
			PrefixMatching = prefixMatching;
		}

		// TBInfo carries TBLangOptions (as the first commit's importers read them); 044's TermbaseCsvImporterBase still names this class.
		public static implicit operator TBLanguageNewDefault(TBLangOptions o) => o == null ? null : new TBLanguageNewDefault(o.Language, o.CaseSensitivity, o.PrefixMatching);
	}
}
