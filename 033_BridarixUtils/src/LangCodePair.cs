using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// A source and a target language code.
	/// </summary>
	[Serializable]
	public class LangCodePair
	{
		private string sourceLangCode;
		private string targetLangCode;

		public string SourceLangCode { get => sourceLangCode; set => sourceLangCode = value; }
		public string TargetLangCode { get => targetLangCode; set => targetLangCode = value; }

		public LangCodePair(string sourceLangCode, string targetLangCode)
		{
			SourceLangCode = sourceLangCode;
			TargetLangCode = targetLangCode;
		}
	}
}
