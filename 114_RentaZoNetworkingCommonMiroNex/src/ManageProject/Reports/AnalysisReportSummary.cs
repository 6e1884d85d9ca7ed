using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Document analysis report on project level.
	/// </summary>
	[DataContract]
	public class AnalysisReportSummary
	{
		/// <summary>
		/// Will be all counts summary.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMAll { get; private set; }
		/// <summary>
		/// Will be the "no hits" row.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMNoHits { get; private set; }
		/// <summary>
		/// Will be 50-74% hits.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMHits50_74 { get; private set; }
		/// <summary>
		/// Will be 75-84%.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMHits75_84 { get; private set; }
		/// <summary>
		/// Will be 85-94%.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMHits85_94 { get; private set; }
		/// <summary>
		/// Will be 95-99%.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMHits95_99 { get; private set; }
		/// <summary>
		/// Will be 100% matches.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMHits100 { get; private set; }
		/// <summary>
		/// Will be context matches.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMHits101 { get; private set; }
		/// <summary>
		/// Will the the repetition items.
		/// </summary>
		[DataMember]
		public AnalysisReportItem TMRepetition { get; private set; }
		/// <summary>
		/// Count for rows marked as cross-translated; kept apart from the match bands so the bands
		/// describe only memory hits.
		/// </summary>
		[DataMember]
		public AnalysisReportItem XTranslated { get; private set; }
		/// <summary>
		/// Count for segments covered by fragment assembly rather than a whole-segment memory hit.
		/// </summary>
		[DataMember]
		public AnalysisReportItem Fragments { get; private set; }
		/// <summary>
		/// Arguments are stored as given, with no null check and no check that the bands add up to
		/// TMAll; a null row deserializes as null on the client.
		/// </summary>
		public AnalysisReportSummary(AnalysisReportItem tMAll, AnalysisReportItem tMNoHits, AnalysisReportItem tMHits50_74, AnalysisReportItem tMHits75_84, AnalysisReportItem tMHits85_94, AnalysisReportItem tMHits95_99, AnalysisReportItem tMHits100, AnalysisReportItem tMHits101, AnalysisReportItem tMRepetition, AnalysisReportItem xTranslated, AnalysisReportItem fragments)
		{
			this.TMAll = tMAll;
			this.TMNoHits = tMNoHits;
			this.TMHits50_74 = tMHits50_74;
			this.TMHits75_84 = tMHits75_84;
			this.TMHits85_94 = tMHits85_94;
			this.TMHits95_99 = tMHits95_99;
			this.TMHits100 = tMHits100;
			this.TMHits101 = tMHits101;
			this.TMRepetition = tMRepetition;
			this.XTranslated = xTranslated;
			this.Fragments = fragments;
		}
	}
}
