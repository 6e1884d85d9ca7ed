using System;
using System.Collections.Generic;

using Bridarix.Utils;
using System.IO;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Collects version information about one major version.
	/// </summary>
	[Serializable]
	internal class LegacyMajorVersionInfo
	{
		// existing versions
		List<LegacyMinorVersionInfo> minorVersions = new List<LegacyMinorVersionInfo>();

		// collects information about the operation we are doing right now
		public int MajorVersion;
		public int lastLoadedMinor = -1;

		public int CurrentMinorVersion
		{
			get
			{
				return minorVersions.Count - 1;
			}
		}

		public LegacyMinorVersionInfo CurrentMinorVersionInfo
		{
			get
			{
				return minorVersions[minorVersions.Count - 1];
			}
		}

		public LegacyMinorVersionInfo GetMinorVersionInfo(int verNum)
		{
			return minorVersions[verNum];
		}

		public void DeleteLastMinor()
		{
			minorVersions.RemoveAt(CurrentMinorVersion);
		}

		public LegacyTimeStamp GetCurrentMajorVersionCreationTime()
		{
			return minorVersions[0].CreationTime;
		}

		public string GetCreatorUser()
		{
			return minorVersions[0].CreatorUser;
		}

		public string GetComment()
		{
			// major version comment is the comment of the creator minor version
			return minorVersions[0].Comment;
		}

		public void AddMinorVersion(LegacyMinorVersionInfo mvi)
		{
			minorVersions.Add(mvi);
		}
	}

	[Serializable]
	internal abstract class LegacyMinorVersionDetailsBase
	{
		public abstract override string ToString();
	}

	[Serializable]
	internal class LegacyMinorVersionDetailsImport : LegacyMinorVersionDetailsBase
	{
		public string FilePath;
        
		// for the init file, give the init file name!
		// now when we delete files, we only need the source file, because the initialization file is temporary only
		public override string ToString()
		{
			return System.IO.Path.GetFileName(FilePath);
		}
	}

	[Serializable]
	internal class LegacyMinorVersionDetailsMTFinished : LegacyMinorVersionDetailsBase
	{
		public int NumOfUpdatedRows;
		public int NumOfSkippedRows;

		public LegacyMinorVersionDetailsMTFinished(int updatedRows, int skippedRows)
		{
			NumOfSkippedRows = skippedRows;
			NumOfUpdatedRows = updatedRows;
		}

		public override string ToString()
		{
			return String.Format("Details: {0} rows updated, {1} skipped.", NumOfUpdatedRows, NumOfSkippedRows);
		}
	}

	[Serializable]
	internal class LegacyMinorVersionDetailsCloned : LegacyMinorVersionDetailsBase
	{
		public string SourceLanguage;

		public override string ToString()
		{
			return SourceLanguage;
		}
	}
}
