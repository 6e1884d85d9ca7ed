/*
 * Carries the session name, language pair and accepted candidates to the export job through
 * read-only properties; the constructor checks none of them.
 */
using RentaZo.Common;
using RentaZo.TEX.Data;

namespace RentaZo.TEX.Export
{
	public class TEXCandidateExportSettings
	{
		public string SessionName { get; private set; }
		public LanguagePair LanguagePair { get; private set; }
		public Candidate[] AcceptedCandidates { get; private set; }

		public TEXCandidateExportSettings(string sessionName, LanguagePair languagePair, Candidate[] acceptedCandidates)
		{
			SessionName = sessionName;
			LanguagePair = languagePair;
			AcceptedCandidates = acceptedCandidates;
		}
	}
}
