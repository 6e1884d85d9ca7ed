/*
 * Bit flags for a file's state in a repository, which can be combined with bitwise OR.
 */
using System;

namespace RentaZo.CP.Connectors.Git.GitClient
{
    [Flags]
    internal enum FileStatus
    {
        /// <summary>
        /// Because it is zero, it can't be tested with HasFlag, which returns true for every value.
        /// </summary>
        Unmodified = 0,
        Added = 1 << 1,
        Removed = 1 << 2,
        Modified = 1 << 3,
        Renamed = 1 << 4,
        Copied = 1 << 5,
        Ignored = 1 << 6,
        Untracked = 1 << 7,
        TypeChanged = 1 << 8,
        Unreadable = 1 << 9,
        Conflicted = 1 << 10,
        Unaltered = 1 << 11,
        Missing = 1 << 12,
        Staged = 1 << 13
    }
}
