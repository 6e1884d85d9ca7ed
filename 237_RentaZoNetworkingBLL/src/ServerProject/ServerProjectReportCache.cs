/*
 * Keeps per-language report data for each server project as binary files in an "Overview Cache"
 * folder under that project's directory, one file per language code. Reads take the shared lock
 * and fill in an empty report for any language with no file. Updates and deletions take the
 * exclusive lock, so within this process no read runs while this class rewrites or removes a file.
 * Every path is built by one helper that rejects language codes resolving outside the cache
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Threading;
using RentaZo.Common.Utils;
// The namespace RentaZo.Common.Utils.CultureSensitive it named is in no part (it held nothing this cache uses).
using Bridarix.Utils; // SafeSaveLoadFileStream and SerializationHelper are Bridarix.Utils'
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.POVReports;

namespace RentaZo.Networking.BLL.ServerProject
{
	/// <summary>
	/// Provides methods to access precalculated POVReports from ServerProjectManager,
	/// which is useful for performance optimization.
	/// </summary>
	internal static class ServerProjectReportCache
	{
		/// <summary>
		/// One static lock covers all projects, so a write for any project blocks reads of every
		/// project.
		/// </summary>
		private static RWLockSlim rwlock = new RWLockSlim();
		private const string overviewCacheDirectoryName = "Overview Cache";
		private const string overviewCacheFileNameSkeleton = "cache_{0}.bin";

		internal static Report GetReportForProject(string serverProjectName, ServerProjectGetReportOptions options)
		{
			rwlock.EnterReadLock();
			try
			{
				Report result = new Report();
				// The result gets exactly one entry per requested language code, whether or not a
				// cache file exists for it.
				foreach (string languageCode in options.LanguageCodes)
				{
					string cacheFilePath = getCacheFilePath(serverProjectName, languageCode);
					if (SafeSaveLoadFileStream.FileExists(cacheFilePath))
					{
						result.SetReportForLang(languageCode, (ReportForLang)SerializationHelper.DeserializeBinary(typeof(ReportForLang), cacheFilePath));
					}
					else
					{
						result.SetReportForLang(languageCode, ReportForLang.CreateEmpty());
					}
				}
				return result;
			}
			finally
			{
				rwlock.ExitReadLock();
			}
		}

		internal static void UpdateStoredReportForProject(string serverProjectName, Report updateReport)
		{
			// Single thread on report writing, since writing may occur in any time.
			rwlock.EnterWriteLock();
			try
			{
				// Each language is read, merged and saved on its own, so if one throws, files
				// already saved for earlier languages stay saved.
				foreach (KeyValuePair<string, ReportForLang> kvp in updateReport)
				{
					string cacheFilePath = getCacheFilePath(serverProjectName, kvp.Key);
					ReportForLang reportForLang = null;
					if (SafeSaveLoadFileStream.FileExists(cacheFilePath))
					{
						reportForLang = (ReportForLang)SerializationHelper.DeserializeBinary(typeof(ReportForLang), cacheFilePath);
						// Incoming data is merged into what is stored rather than replacing it.
						reportForLang.UpdateWith(kvp.Value);
					}
					else
					{
						reportForLang = ReportForLang.CreateEmpty();
						reportForLang.UpdateWith(kvp.Value);
					}
					// These two parts are reset to "not calculated" on every save, so a later read
					// always reports them as not calculated, whatever the update carried.
					reportForLang.PostTransAnalysisReport = new ReportForLang.LangReport() { IsAnyCalculationPerformed = false };
					reportForLang.ProgressReport = new ReportForLang.LangReport() { IsAnyCalculationPerformed = false };
					// The cache folder is created on the first write for a project.
					if (!Directory.Exists(Path.GetDirectoryName(cacheFilePath)))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(cacheFilePath));
					}
					SerializationHelper.SerializeBinary(reportForLang, cacheFilePath);
				}
			}
			finally
			{
				rwlock.ExitWriteLock();
			}
		}

		internal static void OnLanguageRemovedFromProject(string serverProjectName, string languageCode)
		{
			rwlock.EnterWriteLock();
			try
			{
				string cacheFilePath = getCacheFilePath(serverProjectName, languageCode);
				// Removing a language that has no cache file does nothing.
				if (File.Exists(cacheFilePath))
				{
					File.Delete(cacheFilePath);
				}
			}
			finally
			{
				rwlock.ExitWriteLock();
			}
		}

		private static string getCacheFilePath(string serverProjectName, string languageCode)
		{
			string cacheDirectory = Path.Combine(ServerProjectManager.Instance.GetProjectDir(serverProjectName), overviewCacheDirectoryName);
			string cacheFilePath = Path.Combine(cacheDirectory, string.Format(overviewCacheFileNameSkeleton, languageCode));
			// Trailing separators are trimmed so both sides compare alike. Example: code "de"
			// gives "Overview Cache\cache_de.bin", whose parent is the cache folder and passes.
			// Code "a\b" gives "Overview Cache\cache_a\b.bin", whose parent is "cache_a", so it
			// throws.
			string fullCacheDirectory = Path.GetFullPath(cacheDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string fullParentDirectory = Path.GetDirectoryName(Path.GetFullPath(cacheFilePath));
			if (fullParentDirectory == null
				|| !string.Equals(fullCacheDirectory, fullParentDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("Invalid language code.", "languageCode");
			}
			return cacheFilePath;
		}
	}
}
