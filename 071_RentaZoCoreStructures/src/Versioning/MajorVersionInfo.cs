using System;
using System.Collections.Generic;
using Bridarix.Utils;

namespace RentaZo.CoreStructures.Versioning
{
	/// <summary>
	/// major versions store minor versions. their number only gets increased when we want a reset to
	/// the minor versions.
	/// </summary>
	[Serializable]
	public class MajorVersionInfo
	{
		List<MinorVersionInfo> minorVersions = new List<MinorVersionInfo>();
		public int MajorVersion;

		/// <summary>
		/// Zero-based index of the newest minor version; -1 while the list is empty.
		/// </summary>
		public int CurrentMinorVersion
		{
			get { return minorVersions.Count - 1; }
		}

		public MinorVersionInfo CurrentMinorVersionInfo
		{
			// Throws while no minor version exists, as do the getters that read index 0 below.
			get { return minorVersions[minorVersions.Count - 1]; }
		}

		public MinorVersionInfo GetMinorVersionInfo(int verNum)
		{
			return minorVersions[verNum];
		}

		public TimeStamp GetCurrentMajorVersionCreationTime()
		{
			// The creation time, creator and comment of a major version are those of its first
			// minor version.
			return minorVersions[0].CreationTime;
		}

		public string GetCreatorUser()
		{
			return minorVersions[0].CreatorUser;
		}

		public string GetComment()
		{
			return minorVersions[0].Comment;
		}

		public void RestartMinorVersionHistory(MinorVersionCreateParams mvcp)
		{
			// Clearing and adding one entry in a single call leaves exactly one minor version, so
			// the index 0 getters keep working.
			minorVersions.Clear();
			AddMinorVersion(mvcp);
		}

		/// <summary>
		/// adds a minor version to the major version, ignoring creation reasons - i.e. this
		/// method does not matter which creation reason is used.
		/// </summary>
		/// <returns>returns the new minor version</returns>
		public MinorVersionInfo AddMinorVersion(MinorVersionCreateParams mvcp)
		{
			MinorVersionInfo result = new MinorVersionInfo(mvcp);

			minorVersions.Add(result);

			return result;
		}

		public void AddMinorVersion(MinorVersionInfo mvi)
		{
			minorVersions.Add(mvi);
		}
	}

}
