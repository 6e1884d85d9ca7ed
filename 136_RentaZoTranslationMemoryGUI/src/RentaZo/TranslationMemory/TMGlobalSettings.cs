using RentaZo.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// In no part: written from its callers (120's NewProjectFormBase). The defaults that the TM page of the new-project
	/// wizard gives the memories it creates: the languages offered, whether they belong to the project, and the domain,
	/// subject, client, project and language pair they carry; FilterLanguagePair limits the memories listed to that pair.
	/// </summary>
	public class TMGlobalSettings
	{
		public string[] SourceLanguages { get; set; }

		public string[] TargetLanguages { get; set; }

		public bool InProject { get; set; }

		public string DefDomain { get; set; }

		public string DefSubject { get; set; }

		public string DefClientID { get; set; }

		public string DefProjectID { get; set; }

		public LanguagePair DefLanguagePair { get; set; }

		public LanguagePair FilterLanguagePair { get; set; }
	}
}
