using System.Collections.Generic;
using RentaZo.CoreStructures.Versioning;

namespace RentaZo.CoreStructures
{

	/// <summary>
	/// This class is used when the BuildTranslationDocument is called with the WriteVersions options
	/// </summary>
	public class VersioningAspect : System.IDisposable
	{
		/// <summary>
		/// All the major versions, except for the current unfinished one
		/// </summary>
		public List<MajorVersionData> MajorVersions = new List<MajorVersionData>();

		/// <summary>
		/// Versioning info for a version in progress
		/// </summary>
		public MajorVersionInfo CurrentMajorVersionInfo;

		/// <summary>
		/// Row history for a version in progress
		/// </summary>
		public List<RowHistoryData> CurrentRowHistory;

		/// <summary>
		/// Whether the current instance has version data
		/// </summary>
		public bool HasHistory
		{
			get
			{
				// A current row history that exists but is empty does not count as history.
				return MajorVersions.Count > 0 || (CurrentRowHistory != null && CurrentRowHistory.Count > 0);
			}
		}

		/// <summary>
		/// A class to contain the information about a major version that was already created
		/// </summary>
		public class MajorVersionData
		{
			/// <summary>
			/// Each older major version keeps its own tag definition alongside its rows.
			/// </summary>
			public MajorVersionInfo MajorVersionInfo;

			/// <summary>
			/// Rows from latest minor version to first
			/// </summary>
			public List<RowHistoryData> RowHistory;

			public TagDefinition TagDefinition;
		}

		public class RowHistoryData
		{
			/// <summary>
			/// Holds one entry per row, ordered from latest minor version to first.
			/// </summary>
			public List<TranslationRow> RowHistory = new List<TranslationRow>();
			public List<int> LastSavedMinorVersion = new List<int>();
		}

		/// <summary>
		/// Only drops the references to the version lists; the current version info is kept.
		/// </summary>
		public void Dispose()
		{
			MajorVersions = null;
			CurrentRowHistory = null;
		}
	}
}
