using System;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.POVReports
{
    /// <summary>
    /// The exact progress data, but only a sum of numbers, no distribution for the languages.
    /// </summary>
	[Serializable]
	public class ProgressSummaryReport
	{
		#region Fields (8)
		public ReportItem All = new ReportItem();
		public ReportItem NotStarted = new ReportItem();
		public ReportItem PreTranslated = new ReportItem();
		public ReportItem Fragments = new ReportItem();
		public ReportItem Edited = new ReportItem();
		public ReportItem Confirmed = new ReportItem();
		public ReportItem Proofread = new ReportItem();
		public ReportItem Locked = new ReportItem();
		#endregion Fields

		#region Methods (1)
		/// <summary>
		/// Appends the report with another one.
		/// Useful to deal with multi-language reports that present them as if they were for all languages.
		/// </summary>
		/// <param name="other">the other report to merge this with</param>
		public void MergeWith(ProgressSummaryReport other)
		{
			this.All += other.All;
			this.NotStarted += other.NotStarted;
			this.PreTranslated += other.PreTranslated;
			this.Fragments += other.Fragments;
			this.Edited += other.Edited;
			this.Confirmed += other.Confirmed;
			this.Proofread += other.Proofread;
			this.Locked += other.Locked;
		}
		#endregion Methods
	}
}
