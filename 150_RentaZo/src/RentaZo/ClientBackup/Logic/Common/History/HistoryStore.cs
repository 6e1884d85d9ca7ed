/*
 * Keeps the backup job history in History.xml under the app data directory and exposes the list
 * read-only. The constructor and Reload fall back to an empty history when nothing can be read,
 * Add reloads before appending and saving, and the cleanup methods work on the loaded jobs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Bridarix.Utils;

using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Common;


namespace RentaZo.ClientBackup.Logic.Common.History
{
	public class HistoryStore : XmlStore<BackupHistory>, IHistoryStore
	{
		public HistoryStore()
			: base(HistoryStore.path)
		{
			base.Load();
			if (base.Data == null)
			{
				base.Data = new BackupHistory();
			}
		}

		public IReadOnlyCollection<HistoryItem> History
		{
			get
			{
				return base.Data.Jobs;
			}
		}

		/// <summary>
		/// Reloading first keeps entries saved to the file since this instance loaded, instead of
		/// overwriting them with the list in memory.
		/// </summary>
		public void Add(HistoryItem item)
		{
			this.Reload();
			base.Data.Jobs.Add(item);
			base.Save();
		}

		public void Reload()
		{
			// If the file is missing, the current Data stays as it is; a file that fails to parse
			// yields null, and then an empty history.
			if (SafeSaveLoadFileStream.FileExists(HistoryStore.path))
			{
				base.Data = SerializationHelper.DeserializeXMLFallbackToNullOnError<BackupHistory>(HistoryStore.path);
			}
			if (base.Data == null)
			{
				base.Data = new BackupHistory();
			}
		}

        public void DeleteOldPackages(Guid scheduledConfigId, int packagesToKeep)
        {
            // A count of zero or less deletes nothing.
            if (packagesToKeep < 1)
            {
                return;
            }

            Log.WriteInfo("Deleting old packages.");

            // Only the newest existing packages of this config are kept, with paths compared
            // case-insensitively; for 5 such packages and packagesToKeep 2, the 3 oldest files are
            // deleted. Their history entries stay.
            HashSet<string> packageFilePathsToKeep = new HashSet<string>(Data.Jobs
                .Where(hi => hi.Id == scheduledConfigId && File.Exists(hi.FilePath))
                .OrderByDescending(hi => hi.FinishedAt)
                .Take(packagesToKeep)
                .Select(hi => hi.FilePath), StringComparer.InvariantCultureIgnoreCase);

            var oldPackageList = Data.Jobs
                .Where(hi => hi.Id == scheduledConfigId && File.Exists(hi.FilePath))
                .OrderByDescending(hi => hi.FinishedAt);

            foreach (var package in oldPackageList)
            {
                if (!packageFilePathsToKeep.Contains(package.FilePath))
                {
                    IOHelper.DeleteFileRetry(package.FilePath);
                }
            }
        }

		public void DeletePackagesOlderThan30Days()
		{
            // ToList takes a copy, so Jobs can be changed while the lazy filter runs over it. Only
            // history entries are removed here, not files.
            var packagesToDelete = Data.Jobs.ToList()
                .Where(hi => DateTime.Now - hi.FinishedAt >= new TimeSpan(30, 0, 0, 0));
            foreach (var package in packagesToDelete)
            {
                Data.Jobs.Remove(package);
            }

		    Save();
            Reload();
		}

		private static readonly string path = Path.Combine(BackupWizardAppHelper.BackupWizardAppDataDir, "History.xml");
	}
}
