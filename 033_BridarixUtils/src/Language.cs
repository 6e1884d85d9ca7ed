namespace Bridarix.Utils
{
	/// <summary>
	/// A language given by its code, such as "eng" or "ger-AT".
	/// </summary>
	public class Language
	{
		private readonly string langCode;

		public Language(string langCode)
		{
			this.langCode = langCode;
		}

		public string LangCode
		{
			get { return langCode; }
		}
	}
}
