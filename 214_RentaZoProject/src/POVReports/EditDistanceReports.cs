using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// Serializable full-project report for an W&P task.
	/// 
	/// Stores a list of EditDistanceReport, and calls them by-language reports. These
	/// can be serialized for caching purposes.
	/// </summary>
	[Serializable]
	public class EditDistanceReports : Report
	{
		/// <summary>
		/// Shared selector so ListDocuments and ListContentByDocument walk the same per-document
		/// collections.
		/// </summary>
		private static readonly Func<EditDistanceReport, IEnumerable<IEditDistanceFileResults>> listDocs = report => report.ByDocument;

		public EditDistanceReports(ReportInfo info, EditDistanceReportSettings settings) : base(info, settings)
		{
			// Character mode maps to LevenshteinEditDistance and every other mode to
			// FuzzyEditDistance; the same mapping is reapplied after (de)serialization.
			this.info.ReportType = settings.DistanceMeasurement == EditDistanceReportSettings.EditDistanceMode.Character ? ReportType.LevenshteinEditDistance : ReportType.FuzzyEditDistance;
			this.info.SetFileNameForNewInfo();
		}

		/// <summary>
		/// Adds a report object to the existing container
		/// </summary>
		public void Add(string langCode, EditDistanceReport report)
		{
			// The document count is added before storing, so adding a language twice counts its
			// documents twice.
			this.info.NumberOfDocuments += report.DocumentCount;
			base.add(langCode, report);
		}

		public override object CreateAggregated(IList<string> targetLangs)
		{
			// Languages are folded by EditDistanceReport.Add, which merges only per-file results,
			// not summary figures.
			return this.createAggregatred<EditDistanceReport>(targetLangs, delegate(EditDistanceReport aggregate, EditDistanceReport other) { aggregate.Add(other); });
		}

		public override IEnumerable<Guid> ListDocuments()
		{
			return listDocuments(listDocs, reportItem => reportItem.DocumentGuid);
		}

		public override IEnumerable<object> ListContentByDocument()
		{
			return enumerateByDocumentResults(listDocs);
		}

		/// <summary>
		/// Resets the report into forward compatible mode, i.e. removes all
		/// settings that were introduced since then.
		/// </summary>
		public void MakeResultBackwardCompatible()
		{
			// Rebuilds settings through the base ReportSettings constructor so only the listed
			// fields survive and any subtype-specific settings are dropped.
			this.settings = new ReportSettings(this.settings.TagWeightChar, this.settings.TagWeightWord, this.settings.IncludeSpacesInCharCount, this.settings.WordCountMode, this.settings.RepetitionPreferenceOver100, this.settings.DistanceMeasurement, this.settings.VersionsToUse, this.settings.CalculateForSlices, this.settings.ShowResultsForEachFile);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// A cached report holds the old LevenshteinEditDistance type written by OnSerializing (or the
			// generic EditDistance type); this restores the mode-specific type.
			this.UpdateReportTypeBasedOnDistanceMeasurementMode();
		}

		/// <summary>
		/// For backward compatibility. If the report is created with a new SR, 
		/// we need to write the report type as "old" w&p: LevenshteinEditDistance 
		/// 
		/// Without this, older ORs (from A4 up to SR2) would break when trying to open 
		/// new style W&P results from the Reports folder.
		/// 
		/// Newly introduced (and missing from the old ORs) ReportType for edit distance: 
		/// ReportType.EditDistance, ReportType.FuzzyEditDistance
		/// </summary>
		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			// Both mode-specific types are written as the old LevenshteinEditDistance type; this changes
			// live state until OnSerialized restores it.
			if (this.info.ReportType == ReportType.LevenshteinEditDistance || this.info.ReportType == ReportType.FuzzyEditDistance)
			{
				this.info.ReportType = ReportType.LevenshteinEditDistance;
			}
		}

		[OnSerialized]
		private void OnSerialized(StreamingContext context)
		{
			// Restores the in-memory type after writing, so serializing does not leave the object
			// with the generic type.
			this.UpdateReportTypeBasedOnDistanceMeasurementMode();
		}

		private void UpdateReportTypeBasedOnDistanceMeasurementMode()
		{
			// The generic type and the written LevenshteinEditDistance type are remapped, so a report
			// holding FuzzyEditDistance keeps it.
			if (this.info.ReportType == ReportType.EditDistance || this.info.ReportType == ReportType.LevenshteinEditDistance)
			{
				this.info.ReportType = this.settings.DistanceMeasurement == EditDistanceReportSettings.EditDistanceMode.Character ? ReportType.LevenshteinEditDistance : ReportType.FuzzyEditDistance;
			}
		}
	}
}
