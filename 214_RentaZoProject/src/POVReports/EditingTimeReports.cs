using System;
using System.Collections.Generic;

namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// Full-project report for an editing time task.
	/// 
	/// Stores a list of EditingTimeReports, and calls them by-language reports. 
	/// These can be serialized for caching purposes.
	/// </summary>
	[Serializable]
	public class EditingTimeReports : Report
	{
		private static readonly Func<EditingTimeReport, IEnumerable<EditingTimeFileResult>> listDocs = report => report.ByDocument;

		public EditingTimeReports(ReportInfo info, ReportSettings settings)
			: base(info, settings)
		{
			// Editing-time reports always carry the EditingTime type, whatever the settings.
			this.info.ReportType = ReportType.EditingTime;
			this.info.SetFileNameForNewInfo();
		}

		/// <summary>
		/// Adds a report object to the existing container
		/// </summary>
		public void Add(string langCode, EditingTimeReport report)
		{
			// Unlike the edit-distance container, this does not update NumberOfDocuments.
			base.add(langCode, report);
		}

		public override object CreateAggregated(IList<string> targetLangs)
		{
			// Languages are folded with EditingTimeReport.Add, which sums summaries and merges
			// documents by GUID.
			return this.createAggregatred<EditingTimeReport>(targetLangs, delegate(EditingTimeReport aggregate, EditingTimeReport other) { aggregate.Add(other); });
		}

		public override IEnumerable<Guid> ListDocuments()
		{
			return listDocuments(listDocs, reportItem => reportItem.DocumentInfo.DocumentGuid);
		}

		public override IEnumerable<object> ListContentByDocument()
		{
			return enumerateByDocumentResults(listDocs);
		}
	}
}
