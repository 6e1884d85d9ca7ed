/*
 * Carries one collector's outcome: total bytes, the archives to write and the warnings. The full
 * constructor swaps null lists for empty ones, and the empty constructor leaves the size at zero
 * and both lists empty.
 */
using System.Collections.Generic;
using RentaZo.ClientBackup.Logic.Common.Models;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class CollectorResult
    {
        public CollectorResult()
        {
        }

        public CollectorResult(long size, List<ArchivableItem> archives, List<JobWarning> warnings)
        {
            Size = size;
            Archives = archives ?? new List<ArchivableItem>();
            Warnings = warnings ?? new List<JobWarning>();
        }

        public long Size { get; }
        public List<ArchivableItem> Archives { get; } = new List<ArchivableItem>();
        public List<JobWarning> Warnings { get; } = new List<JobWarning>();
    }
}
