using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Post-translation analysis report summary on project level.
	/// </summary>
	[DataContract]
	public class PostTransAnalysisReportSummary
	{
		/// <summary>
		/// This is the summary.
		/// </summary>
		[DataMember]
		public ReportItem All { get; private set; }
		/// <summary>
		/// Segments marked as cross-translated, counted apart from the match bands.
		/// </summary>
		[DataMember]
		public ReportItem XTranslated { get; private set; }
		/// <summary>
		/// Segments filled by auto-propagation of a repeated translation.
		/// </summary>
		[DataMember]
		public ReportItem AutoProp { get; private set; }
		/// <summary>
		/// This is the context matches.
		/// </summary>
		[DataMember]
		public ReportItem Hit101 { get; private set; }
		/// <summary>
		/// This is the 100% matches.
		/// </summary>
		[DataMember]
		public ReportItem Hit100 { get; private set; }
		/// <summary>
		/// This is the 95-99% matches.
		/// </summary>
		[DataMember]
		public ReportItem Hit95_99 { get; private set; }
		/// <summary>
		/// This is the 85-94% matches.
		/// </summary>
		[DataMember]
		public ReportItem Hit85_94 { get; private set; }
		/// <summary>
		/// This is the 75-84% matches.
		/// </summary>
		[DataMember]
		public ReportItem Hit75_84 { get; private set; }
		/// <summary>
		/// This is the 50-74% matches.
		/// </summary>
		[DataMember]
		public ReportItem Hit50_74 { get; private set; }
		/// <summary>
		/// Segments covered by fragment assembly rather than a whole-segment match.
		/// </summary>
		[DataMember]
		public ReportItem Fragments { get; private set; }
		/// <summary>
		/// These are segments with no hit, they need to be translated from scratch maybe.
		/// </summary>
		[DataMember]
		public ReportItem NoMatch { get; private set; }
		/// <summary>
		/// Arguments are stored in the order given; swapping two ReportItem arguments compiles
		/// without error and silently mislabels rows.
		/// </summary>
		public PostTransAnalysisReportSummary(ReportItem all, ReportItem xTranslated, ReportItem autoProp, ReportItem hit101, ReportItem hit100, ReportItem hit95_99, ReportItem hit85_94, ReportItem hit75_84, ReportItem hit50_74, ReportItem fragments, ReportItem noMatch)
		{
			this.All = all;
			this.XTranslated = xTranslated;
			this.AutoProp = autoProp;
			this.Hit101 = hit101;
			this.Hit100 = hit100;
			this.Hit95_99 = hit95_99;
			this.Hit85_94 = hit85_94;
			this.Hit75_84 = hit75_84;
			this.Hit50_74 = hit50_74;
			this.Fragments = fragments;
			this.NoMatch = noMatch;
		}
	}
}
