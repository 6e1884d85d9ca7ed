/*
 * Carries storage statistics from a server job: the byte sizes of server directories, disk size,
 * free space and the creation time, wrapped in a job result type. UsagePercent is derived from the
 * disk totals, not from the directory sizes.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Logging;
using RentaZo.Common.Utils;
using RentaZo.Languages;
using System;
using System.Runtime.Serialization;
using System.Timers;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.ServerConfig.ServerStorageSpaceStatistics {
	[Serializable]
	public class ServerDirectorySizes {
		public readonly long Corpora;
		public readonly long Db;
		public readonly long Other;
		public readonly long ProjectFilesystem;
		public readonly long Projects;
		public readonly long Tbs;
		public readonly long Tms;

		[OptionalField]
		public readonly long CustomerPortalFilesytem;

		public ServerDirectorySizes(long corpora, long db, long other, long projectFilesystem, long projects, long tbs, long tms, long customerPortalFileSystem) {
			this.Corpora = corpora;
			this.Db = db;
			this.Other = other;
			this.ProjectFilesystem = projectFilesystem;
			this.Projects = projects;
			this.Tbs = tbs;
			this.Tms = tms;
			CustomerPortalFilesytem = customerPortalFileSystem;
		}
	}

	[Serializable]
	public class ServerStorageSpaceStatistics {
		public readonly long AvailableFreeSpace;
		public readonly DateTime CreatedAt;
		public readonly ServerDirectorySizes DirectorySizes;
		public readonly long DiskSize;

		public ServerStorageSpaceStatistics(ServerDirectorySizes directorySizes, long diskSize, long availableFreeSpace, DateTime createdAt) {
			this.DirectorySizes = directorySizes;
			this.DiskSize = diskSize;
			this.AvailableFreeSpace = availableFreeSpace;
			this.CreatedAt = createdAt;
		}

		public int UsagePercent {
			get {
				// Used space times 100, divided by disk size with integer division, so the result
				// is truncated; a 200-byte disk with 50 bytes free gives 150 * 100 / 200 = 75.
				return (int)(((DiskSize - AvailableFreeSpace) * 100) / DiskSize);
			}
		}
	}

	[Serializable]
	[JobResultType]
	public class StorageSpaceStatisticsJobResult {
		public ServerStorageSpaceStatistics Statistics { get; private set; }

		public StorageSpaceStatisticsJobResult(ServerStorageSpaceStatistics statistics) {
			Statistics = statistics;
		}
	}

}
