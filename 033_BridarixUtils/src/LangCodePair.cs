using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// A source and a target language code.
	/// </summary>
	[Serializable]
	public class LangCodePair
	{
		public string SourceLangCode;
		public string TargetLangCode;

		public LangCodePair(string sourceLangCode, string targetLangCode)
		{
			SourceLangCode = sourceLangCode;
			TargetLangCode = targetLangCode;
		}
	}
}
