/*
 * Collects the differences found between two snapshots, each DiffEntry naming a path, the expected
 * and actual text, and a DiffKind.
 */
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Verification
{
    public class TBSnapshotDiff
    {
        /// <summary>
        /// Computed from the list on every read, so it reflects entries added after creation.
        /// </summary>
        public bool IsEmpty => Differences.Count == 0;
        public List<DiffEntry> Differences = new List<DiffEntry>();
    }

    public class DiffEntry
    {
        public DiffEntry(string path, string expected, string actual, DiffKind kind)
        {
            Path = path;
            Expected = expected;
            Actual = actual;
            Kind = kind;
        }

        public string Path;
        public string Expected;
        public string Actual;
        public DiffKind Kind;
    }
}
