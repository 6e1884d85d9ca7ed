using System.Collections.Generic;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// The light resource types a project holds, and those every project must have one of (the
	/// server fills in a default for each that is missing). Written from its callers (120's handoff
	/// package parser and local copy synchronization, 237's ServerProjectManager); no part holds it.
	/// </summary>
	public static class ProjectResourceHelper
	{
		/// <summary>
		/// Every light resource type a project can have assigned.
		/// </summary>
		public static readonly IReadOnlyCollection<string> ProjectResourceTypes = new[]
		{
			"VeldeVik",
			"SegRules",
			"NonTrans",
			"IgnoreLists",
			"QASettings",
			"LQA",
			"TMSettings",
			"CorpusSettings",
			"PathRules",
			"FontSubstitution",
			"MTSettings",
		};

		/// <summary>
		/// The types a project always has one of: segmentation rules, QA, TM and LiveDocs settings
		/// and path rules.
		/// </summary>
		public static readonly IReadOnlyCollection<string> ProjectMustHaveResourceTypes = new[]
		{
			"SegRules",
			"TMSettings",
			"CorpusSettings",
			"PathRules",
			"QASettings",
		};
	}
}
