using System;
using System.Collections.ObjectModel;
using System.IO;
using RentaZo.CP.Connectors.Interfaces.Exceptions;
using SharpSvn;

namespace RentaZo.CP.Connectors.SVN
{
    /// <summary>
    /// SvnClient whose *Safe calls report a locked working copy as a ConnectorException with
    /// ErrorCode "SvnWorkingCopyLockException", which SetContent retries; other Subversion errors
    /// pass through unchanged.
    /// </summary>
    class SvnClientEx : SvnClient
    {
        public bool GetListSafe(SvnTarget target, SvnListArgs args, out Collection<SvnListEventArgs> list)
        {
            Collection<SvnListEventArgs> result = null;
            bool ok = safe(() => GetList(target, args, out result));
            list = result;
            return ok;
        }

        public bool WriteSafe(SvnTarget target, Stream output)
        {
            return safe(() => Write(target, output));
        }

        public bool AddSafe(string path)
        {
            return safe(() => Add(path));
        }

        public bool CommitSafe(string path, SvnCommitArgs args)
        {
            return safe(() => Commit(path, args));
        }

        public Uri GetRepositoryRootSafe(Uri uri)
        {
            return safe(() => GetRepositoryRoot(uri));
        }

        public bool CheckOutSafe(Uri url, string path, SvnCheckOutArgs args)
        {
            return safe(() => CheckOut(new SvnUriTarget(url.ToString()), path, args));
        }

        public bool GetInfoSafe(SvnTarget target, SvnInfoArgs args, out Collection<SvnInfoEventArgs> info)
        {
            Collection<SvnInfoEventArgs> result = null;
            bool ok = safe(() => GetInfo(target, args, out result));
            info = result;
            return ok;
        }

        public bool GetInfoSafe(SvnTarget target, out SvnInfoEventArgs info)
        {
            SvnInfoEventArgs result = null;
            bool ok = safe(() => GetInfo(target, out result));
            info = result;
            return ok;
        }

        public bool RemoteCreateDirectorySafe(Uri uri, SvnCreateDirectoryArgs args)
        {
            return safe(() => RemoteCreateDirectory(uri, args));
        }

        public bool UpdateSafe(string path)
        {
            return safe(() => Update(path));
        }

        private static T safe<T>(Func<T> operation)
        {
            try
            {
                return operation();
            }
            catch (SvnWorkingCopyLockException ex)
            {
                throw new ConnectorException(nameof(SvnWorkingCopyLockException), ex.Message, ex);
            }
        }
    }
}
