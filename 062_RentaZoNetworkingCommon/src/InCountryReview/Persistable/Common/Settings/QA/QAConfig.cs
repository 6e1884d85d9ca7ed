/*
 * Serializable QA options, holding a nested set of per-category visibility switches.
 */
using System;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings.QA
{
	[Serializable]
	public class QACategoriesConfig
	{
		public bool ShowConsistency { get; set; }

		public bool ShowFormatting { get; set; }

		public bool ShowNumbers { get; set; }

		public bool ShowPunctuationAndWhitespace { get; set; }

		public bool ShowSegmentLevelProblems { get; set; }

		public bool ShowTags { get; set; }

		public bool ShowTerminology { get; set; }

		public bool ShowUncategorized { get; set; }
	}

	[Serializable]
	public class QAConfig
	{
		public bool EnableQA { get; set; }

		public bool ReviewerCannotDeliverWithQAErrors { get; set; }

		public QACategoriesConfig QACategoriesConfig { get; set; }

		/// <summary>
		/// Creates the category set so it is never null on a new instance; every flag here and in
		/// that set starts false, so QA is off and no category is shown.
		/// </summary>
		public QAConfig()
		{
			QACategoriesConfig = new QACategoriesConfig();
		}
	}
}
