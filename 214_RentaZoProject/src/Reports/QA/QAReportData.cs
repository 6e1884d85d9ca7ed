using System.Collections.Generic;

namespace RentaZo.Project.Reports.QA
{
	/// <summary> Represents a set of errors that caught whilst checking a
	/// translation memory or a project.</summary>
	public abstract class QAReportData
	{
		#region Fields

		///<summary>The identifier of a TranslationMemory or a Project</summary>
		public readonly string SourceItemName;

		///<summary>The name of the QAsettings used for generating the report.</summary>
		public readonly string QASettingsName;

		/// <summary> Names of the AddIn's applied in this QA.</summary>
		public readonly List<string> AddinNames;

		/// <summary>
		/// Term base names, written into the report as a JavaScript array.
		/// </summary>
		public readonly List<string> TBNames;

		#endregion

		#region Abstract methods
		/// <summary>
		/// Gives back the list of error group names (error generator name + error description) for
		/// all errors caught.
		/// </summary>
		public abstract IEnumerable<string> ListErrorGroupNames();

		/// <summary>
		/// Gives back the list of errors caught that are in a given error group.
		/// </summary>
		/// <param name="groupName">error generator name + error description</param>
		public abstract IEnumerable<SegmentCheckReportInfo> ListErrorsOrGroup(string groupName);

		/// <summary>
		/// Gives back the list of errors that are in the <paramref name="groupName"/>.
		/// </summary>
		/// <param name="groupName">error generator name + error description</param>
		/// <param name="errors">List of errors caught.</param>
		/// <returns>True if the error group exist with the <paramref name="groupName"/>.</returns>
		public abstract bool TryGetGroupErrors(string groupName, out IEnumerable<SegmentCheckReportInfo> errors);

		#endregion

		#region Constructor

		/// <summary>
		/// The lists are kept by reference, not copied.
		/// </summary>
		public QAReportData(string sourceItemName, string qaSettingsName, List<string> addinNames, List<string> tbNames)
		{
			this.SourceItemName = sourceItemName;
			this.QASettingsName = qaSettingsName;
			this.AddinNames = addinNames;
			this.TBNames = tbNames;
		}
		#endregion
	}
}
