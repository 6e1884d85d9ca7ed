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
	}
}
