/*
 * Progress summary for a whole project as twelve ReportItem rows, each property naming a category
 * such as not started, edited, confirmed or locked, and each row carrying segment counts, source
 * counts and a percent, all fixed by the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Summary of the progress report of an entire project.
	/// </summary>
	[DataContract]
	public class ProgressReportSummary
	{
		/// <summary>
		/// Without a Name on DataMember the property name is the wire name, so renaming any of
		/// these properties changes the serialized contract.
		/// </summary>
		[DataMember]
		public ReportItem All { get; private set; }
		[DataMember]
		public ReportItem NotStarted { get; private set; }
		[DataMember]
		public ReportItem PreTranslated { get; private set; }
		[DataMember]
		public ReportItem Fragments { get; private set; }
		[DataMember]
		public ReportItem Edited { get; private set; }
		[DataMember]
		public ReportItem Rejected { get; private set; }
		[DataMember]
		public ReportItem Confirmed { get; private set; }
		[DataMember]
		public ReportItem Reviewer1Confirmed { get; private set; }
		[DataMember]
		public ReportItem Proofread { get; private set; }
		[DataMember]
		public ReportItem Locked { get; private set; }
		[DataMember]
		public ReportItem XTranslated { get; private set; }
		[DataMember]
		public ReportItem MTTranslated { get; private set; }
		/// <summary>
		/// All twelve parameters share the type ReportItem, so passing them out of order compiles
		/// silently; the order runs all, notStarted, preTranslated, fragments, edited, rejected,
		/// confirmed, reviewer1Confirmed, proofread, locked, xTranslated, mtTranslated.
		/// </summary>
		public ProgressReportSummary(ReportItem all, ReportItem notStarted, ReportItem preTranslated, ReportItem fragments, ReportItem edited, ReportItem rejected, ReportItem confirmed, ReportItem reviewer1Confirmed, ReportItem proofread, ReportItem locked, ReportItem xTranslated, ReportItem mtTranslated)
		{
			this.All = all;
			this.NotStarted = notStarted;
			this.PreTranslated = preTranslated;
			this.Fragments = fragments;
			this.Edited = edited;
			this.Rejected = rejected;
			this.Confirmed = confirmed;
			this.Reviewer1Confirmed = reviewer1Confirmed;
			this.Proofread = proofread;
			this.Locked = locked;
			this.XTranslated = xTranslated;
			this.MTTranslated = mtTranslated;
		}
	}
}
