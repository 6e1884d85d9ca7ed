// Stand-in for SharpSvn's operation arguments and result entries.
using System;

namespace SharpSvn
{
    public enum SvnDepth { Empty, Children, Infinity }

    [Flags]
    public enum SvnDirEntryItems { Kind = 1, Size = 2, Revision = 4 }

    public enum SvnNodeKind { File, Directory }

    public class SvnClientArgs
    {
        public bool ThrowOnError { get; set; } = true;
    }

    public class SvnListArgs : SvnClientArgs
    {
        public SvnDepth Depth { get; set; }
        public SvnDirEntryItems RetrieveEntries { get; set; }
    }

    public class SvnCheckOutArgs : SvnClientArgs
    {
        public SvnDepth Depth { get; set; }
    }

    public class SvnCommitArgs : SvnClientArgs
    {
        public string LogMessage { get; set; }
    }

    public class SvnCreateDirectoryArgs : SvnClientArgs
    {
        public string LogMessage { get; set; }
    }

    public class SvnInfoArgs : SvnClientArgs
    {
    }

    public class SvnDirEntry
    {
        public SvnNodeKind NodeKind { get; set; }
        public long Revision { get; set; }
        public long FileSize { get; set; }
    }

    public class SvnListEventArgs : EventArgs
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public SvnDirEntry Entry { get; set; }
    }

    public class SvnInfoEventArgs : EventArgs
    {
        public long LastChangeRevision { get; set; }
    }
}
