namespace RentaZo.Project
{
	/// <summary>
	/// What adding a target language to a project does (written from its callers, the local copy sync
	/// and the online server project controller, which add a language a synced document needs; no part holds it).
	/// </summary>
	public class AddLanguageOptions
	{
		/// <summary>The target language code to add.</summary>
		public string LangCode { get; private set; }

		private AddLanguageOptions()
		{
		}

		/// <summary>Adds the language only: no documents, views or target text are copied from another language.</summary>
		public static AddLanguageOptions CreateForSimpleAdd(string langCode)
		{
			return new AddLanguageOptions { LangCode = langCode };
		}
	}
}
