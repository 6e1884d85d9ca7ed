// Stand-in for SharpSvn's exceptions.
using System;

namespace SharpSvn
{
    public class SvnException : Exception
    {
        public SvnException(string message) : base(message) { }
    }

    public class SvnRepositoryIOException : SvnException
    {
        public SvnRepositoryIOException(string message) : base(message) { }
    }

    public class SvnFileSystemException : SvnException
    {
        public SvnFileSystemException(string message) : base(message) { }
    }

    public class SvnWorkingCopyLockException : SvnException
    {
        public SvnWorkingCopyLockException(string message) : base(message) { }
    }
}
