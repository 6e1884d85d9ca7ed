/*
 * Holds the details of one downloaded backup, all set once by the constructor and read-only
 * afterwards, and derives display strings for its date and its size in mebibytes.
 */
using System;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// A backup file downloaded from a <see cref="Bridarix.RentaZo.Networking.AdminServiceClient"/> for example. Holds information from an AdminService's <see cref="BackupInfo"/>.
	/// </summary>
	public class DownloadedBackupInfo
	{
		private readonly int id; private readonly string uriOfBackup; private readonly string fileName; private readonly string description; private readonly DateTime date; private readonly long size;
		private readonly double originalSizeInMB;
		
		public int Id { get { return id; } }
		public string URIOfBackup { get { return uriOfBackup; } }
		public string FileName { get { return fileName; } }
		public string Description { get { return description; } }
		public DateTime Date { get { return date; } }
		public long Size { get { return size; } }
		/// <summary>
		/// Uses the current culture's short date pattern.
		/// </summary>
		public string ShortDate { get { return date.ToShortDateString(); } }
		/// <summary>
		/// Truncates to two decimals before N1 rounds to one, so 2.4999 becomes 2.49 and is shown
		/// as 2.5M; the culture decides the decimal and group separators.
		/// </summary>
		public string SizeInMB { get { return String.Format( "{0:N1}M", Math.Truncate( originalSizeInMB * 100) / 100); } }

		public DownloadedBackupInfo(int backupId, string uriOfBackup, string fileName, string description, DateTime date, long size)
		{
			this.id = backupId;
			this.uriOfBackup = uriOfBackup;
			this.fileName = fileName;
			this.description = description;
			this.date = date;
			this.size = size;
			// Divides bytes by 1048576 (1024 * 1024), so 3670016 bytes gives 3.5.
			originalSizeInMB = size/1048576d;
		}

		public double OriginalSize()
		{
			return originalSizeInMB;
		}
	}
}
