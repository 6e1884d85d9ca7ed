/*
 * Summary of a progress report, holding one ReportItem per segment state named by its fields. The
 * states include not started, pre-translated, edited, confirmed, proofread, locked, X-translated
 * and machine-translated.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ProgressReportSummary
	{
		[DataMember]
		public readonly ReportItem All;

		[DataMember]
		public readonly ReportItem NotStarted;

		[DataMember]
		public readonly ReportItem PreTranslated;

		[DataMember]
		public readonly ReportItem Fragments;

		[DataMember]
		public readonly ReportItem Edited;

		[DataMember]
		public readonly ReportItem Rejected;

		[DataMember]
		public readonly ReportItem Confirmed;

		[DataMember]
		public readonly ReportItem Reviewer1Confirmed;

		[DataMember]
		public readonly ReportItem Proofread;

		[DataMember]
		public readonly ReportItem Locked;

		[DataMember]
		public readonly ReportItem XTranslated;

		[DataMember]
		public readonly ReportItem MTTranslated;

		/// <summary>
		/// The twelve parameters share one type and are assigned in parameter order. Adding or
		/// reordering a state needs matching changes at every call site, because a wrong position
		/// still compiles.
		/// </summary>
		public ProgressReportSummary(ReportItem all, ReportItem notStarted, ReportItem preTranslated, ReportItem fragments, ReportItem edited, ReportItem rejected, ReportItem confirmed, ReportItem reviewer1Confirmed, ReportItem proofread, ReportItem locked, ReportItem xTranslated, ReportItem mtTranslated)
		{
			All = all;
			NotStarted = notStarted;
			PreTranslated = preTranslated;
			Fragments = fragments;
			Edited = edited;
			Rejected = rejected;
			Confirmed = confirmed;
			Reviewer1Confirmed = reviewer1Confirmed;
			Proofread = proofread;
			Locked = locked;
			XTranslated = xTranslated;
			MTTranslated = mtTranslated;
		}
	}
}
