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

		/// <summary>
		/// Throws an ArgumentException if the code is not one of LanguageCodes.Languages (exact match).
		/// </summary>
		public static void Validate(string langCode)
		{
			if (System.Array.IndexOf(LanguageCodes.Languages, langCode) < 0)
				throw new System.ArgumentException(string.Format("Language '{0}' is not a valid language code.", langCode));
		}
	}
}
