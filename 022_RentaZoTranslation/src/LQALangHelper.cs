using RentaZo.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// The language pair of the document whose LQA error is being defined: the error definition form
	/// sets it before it builds its controls, which read it. Written from its callers.
	/// </summary>
	public static class LQALangHelper
	{
		public static LanguagePair LangPair { get; set; }
	}
}
