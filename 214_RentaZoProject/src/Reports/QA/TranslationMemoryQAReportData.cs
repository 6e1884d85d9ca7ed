using System.Collections.Generic;

namespace RentaZo.Project.Reports.QA
{
	/// <summary> Represents a set of errors that caught whilst checking a
	/// translation memory.</summary>
	public class TranslationMemoryQAReportData : QAReportData
	{
		#region Fields

		/// <summary> The ISO ID of the TM's source language.</summary>
		public readonly string SourceLanguageCode;

		/// <summary> The ISO ID of the TM's target language</summary>
		public readonly string TargetLanguageCode;

		/// <summary> Number of entries in the TM.</summary>
		public readonly long EntryNumber;

		/// <summary>
		/// Every entry falls into a single group, so a TM always yields exactly one report.
		/// </summary>
		public readonly List<TranslationMemorySegmentCheckReportInfo> Errors;

		// here the error_group_key is always the same
		private static readonly string ErrorGroupKey = @"ALL";

		#endregion

		#region Constructor

		public TranslationMemoryQAReportData(string tmName, string qaSettingsName, List<string> addinNames, List<string> tbNames, string sourceLanguageCode, string targetLanguageCode, int entryNumber, List<TranslationMemorySegmentCheckReportInfo> errors) : base(tmName, qaSettingsName, addinNames, tbNames)
		{
			this.SourceLanguageCode = sourceLanguageCode;
			this.TargetLanguageCode = targetLanguageCode;
			this.EntryNumber = entryNumber;
			this.Errors = errors;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gives back the list of error group names (error generator name + error description) for
		/// all errors caught.
		/// </summary>
		public override IEnumerable<string> ListErrorGroupNames() => new List<string>() { ErrorGroupKey };

		/// <summary>
		/// Gives back the list of errors caught that are in a given error group.
		/// </summary>
		/// <param name="groupName">error generator name + error description</param>
		public override IEnumerable<SegmentCheckReportInfo> ListErrorsOrGroup(string groupName)
		{
			// Unlike TryGetGroupErrors, an unknown key throws here instead of returning false.
			if (groupName != ErrorGroupKey)
				throw new System.Exception("Invalid group key");
			return Errors;
		}

		/// <summary>
		/// Gives back the list of errors that are in the <paramref name="groupName"/>.
		/// </summary>
		/// <param name="groupName">error generator name + error description</param>
		/// <param name="errors">List of errors caught.</param>
		/// <returns>True if the error group exist with the <paramref name="groupName"/>.</returns>
		public override bool TryGetGroupErrors(string groupName, out IEnumerable<SegmentCheckReportInfo> errors)
		{
			// Returns false with null for any other name, leaving no list to enumerate.
			if (groupName != ErrorGroupKey)
			{
				errors = null;
				return false;
			}
			else
			{
				errors = Errors;
				return true;
			}
		}
		#endregion
	}
}
