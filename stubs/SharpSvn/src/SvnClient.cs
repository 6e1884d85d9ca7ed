// Stand-in for SharpSvn's SvnClient: no Subversion server can be reached from here, so every
// operation on a repository or working copy fails as an unreachable repository does: it throws
// SvnRepositoryIOException, or returns false when the args ask not to throw.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;

namespace SharpSvn
{
    public class SvnAuthentication
    {
        public ICredentials DefaultCredentials { get; set; }
    }

    public class SvnClient : IDisposable
    {
        public SvnAuthentication Authentication { get; } = new SvnAuthentication();

        public bool GetList(SvnTarget target, SvnListArgs args, out Collection<SvnListEventArgs> list)
        {
            list = new Collection<SvnListEventArgs>();
            return Unreachable(target.ToString(), args);
        }

        public bool Write(SvnTarget target, Stream output)
        {
            return Unreachable(target.ToString(), null);
        }

        public bool Add(string path)
        {
            return Unreachable(path, null);
        }

        public bool Commit(string path, SvnCommitArgs args)
        {
            return Unreachable(path, args);
        }

        public Uri GetRepositoryRoot(Uri uri)
        {
            Unreachable(uri.ToString(), null);
            return null;
        }

        public bool CheckOut(SvnUriTarget url, string path, SvnCheckOutArgs args)
        {
            return Unreachable(url.ToString(), args);
        }

        public bool GetInfo(SvnTarget target, SvnInfoArgs args, out Collection<SvnInfoEventArgs> info)
        {
            info = new Collection<SvnInfoEventArgs>();
            return Unreachable(target.ToString(), args);
        }

        public bool GetInfo(SvnTarget target, out SvnInfoEventArgs info)
        {
            info = null;
            return Unreachable(target.ToString(), null);
        }

        public bool RemoteCreateDirectory(Uri uri, SvnCreateDirectoryArgs args)
        {
            return Unreachable(uri.ToString(), args);
        }

        public bool Update(string path)
        {
            return Unreachable(path, null);
        }

        public void Dispose()
        {
        }

        private static bool Unreachable(string target, SvnClientArgs args)
        {
            if (args == null || args.ThrowOnError)
                throw new SvnRepositoryIOException("Unable to connect to a repository at '" + target + "'.");
            return false;
        }
    }
}
