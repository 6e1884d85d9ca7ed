using System;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The case sensitivity and prefix matching of a termbase language (the protobuf registration names these three fields).
	/// </summary>
	[Serializable]
	public class TBLangOptions
	{
		public string Language;
		public TBCaseSense CaseSensitivity;
		public TBPartialMatch PrefixMatching;

		// For the protobuf model, which fills the fields after it makes the object.
		private TBLangOptions()
		{
		}

		public TBLangOptions(string language, TBCaseSense caseSensitivity, TBPartialMatch prefixMatching)
		{
			Language = language;
			CaseSensitivity = caseSensitivity;
			PrefixMatching = prefixMatching;
		}
	}
}
