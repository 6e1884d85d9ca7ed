/*
 * Connects the content-processing host to a Subversion repository through SharpSvn. Each public
 * operation builds a short-lived SvnClientEx from the connection parameters (URL, recursive flag,
 * user name, password) and disposes it when done. Reading lists remote entries and downloads files
 * straight from repository URLs, checking the item's last-changed revision before and after the
 * download. Writing instead keeps a local working copy under the temporary folder, checks out only
 * the folders on the path to the target file, writes the bytes and commits. Repository-side paths
 * are joined with the shared SVNPathOperations, local paths with System.IO.Path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using RentaZo.CP.Connectors.Interfaces;
using RentaZo.CP.Connectors.Interfaces.Exceptions;
using RentaZo.CP.Connectors.Interfaces.Gui;
using Bridarix.Utils;
using Bridarix.Utils.Modules;
using SharpSvn;
using V1Interfaces = RentaZo.CP.Connectors.Interfaces;
using System.Windows.Forms;
using System.Threading;

namespace RentaZo.CP.Connectors.SVN
{
    public class SVNDirector : ConnectorDirector, IModule
    {
        #region IModule Members

        /// <summary>
        /// Gets a value indicating whether the module is successfully activated.
        /// </summary>
        /// <value></value>
        public bool IsActivated
        {
            // Always reports activation; Initialize and Cleanup below do nothing.
            get { return true; }
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Performs the module-specific cleanup procedures.
        /// </summary>
        public void Cleanup()
        {
        }

        #endregion


        public override ConnectorInfo GetConnectorInfo()
        {
            // The friendly name also names the folder that holds working copies (see
            // getWorkingCopyFolder), so changing it moves where SetContent keeps its checkouts.
            return new ConnectorInfo(
                "SVN connector",    // friendly name
                null,               // icon
                false,              // supports content listings only in root
                "(C) Bridarix 2011", // copyright
                "svn"               // config storage root
            );
        }

        public override string GetDefaultExportPathRule()
        {
            // Builds root/out/relative path/name_<TrgLangIso3>.ext from the token strings; the
            // target-language placeholder is written as literal text rather than as a token.
            return string.Format("{0}/out/{1}/{2}_{3}.{4}",
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.RootFolderUrl).ToString(),
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.RelativePath).ToString(),
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.OrigFileName).ToString(),
                "<TrgLangIso3>",
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.OrigFileExt).ToString());
        }

        /// <summary>
        /// A single stateless instance is shared by all directors; checkOutPath uses it to join
        /// repository URLs with '/'.
        /// </summary>
        private static readonly SVNPathOperations pathOperations = new SVNPathOperations();
        public override IPathOperations PathOperations { get { return pathOperations; } }

        #region IConnectorDirector Members

        public override IConnectionPropertiesControl CreateConnectionPropertiesControl()
        {
            return new RentaZo.CP.Connectors.SVN.Gui.ConnectionPropertiesControl(this);
        }

        public override void ShowOptionsDialog(Form parentForm)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Only version-based updates are offered.
        /// </summary>
        private static readonly List<UpdateMethod> availableUpdateMethods = new List<UpdateMethod>
                                                                                {
                                                                                    UpdateMethod.Version
                                                                                };

        public override IEnumerable<UpdateMethod> AvailableUpdateMethods
        {
            get { return availableUpdateMethods; }
        }

        public override ContentObjectInfo[] GetContentObjectInfoList(ContentAccessInfo request)
        {
            // The listing root is the ServerUrl parameter. Each entry's Path comes back relative
            // to it and becomes the ContentId that GetContent later appends to the same URL.
            SvnUriTarget target = createSvnUriTarget(getParamUrl(request.ConnectionParams));
            Collection<SvnListEventArgs> list;
            // With Recursive set, the whole subtree is listed, otherwise only direct children.
            // Only kind, size and revision are fetched, as those are the entry fields the loop
            // below reads.
            SvnListArgs args = new SvnListArgs
                                   {
                                       Depth = getParamRecursive(request.ConnectionParams) ? SvnDepth.Infinity : SvnDepth.Children,
                                       RetrieveEntries = 
                                            SvnDirEntryItems.Kind 
                                            | SvnDirEntryItems.Size
                                            | SvnDirEntryItems.Revision,
                                   };

            using (SvnClientEx client = createSvnClient(request.ConnectionParams))
            {
                client.GetListSafe(target, args, out list);
            }
            // Directories are dropped, so only files become content objects; with Children depth
            // this also removes the listed folder itself.
            var filtered = from l in list where l.Entry.NodeKind != SvnNodeKind.Directory select l;
            var convert = new List<ContentObjectInfo>();
            foreach (var i in filtered)
            {
                // The inclusion filter runs on the relative path and supplies both the inclusion
                // status and the target languages.
                FilterResult fr = request.FileInclusionFilter.RunFilter(i.Path);
                // Version is the entry's revision as decimal text, the same form
                // getRevisionAsString produces for GetContent's comparison. FileSize is cast to
                // int.
                convert.Add(new ContentObjectInfo
                                {Name = i.Name, ContentId = i.Path, Inclusion = fr.InclusionStatus, Version = i.Entry.Revision.ToString(), Size = (int) i.Entry.FileSize, TargetLangCodes = fr.TargetLangCodes});
            }
            return convert.ToArray();
        }

        public override ConnectorExportRuleToken[] GetExportRuleTokens()
        {
            return ExportRuleToken.GetAllTokens();
        }

        public override byte[] GetContent(ConnectionParam[] connectionParams, string contentId, string contentVersion, bool throwIfVersionChanged, out string newContentVersion)
        {
            // Empty ids are rejected before any network call.
            if (string.IsNullOrEmpty(contentId))
            {
                throw new ArgumentException("ContentId cannot be null or empty");
            }

            // The content URL is the ServerUrl parameter followed by the relative id.
            SvnUriTarget contentIdUri = createSvnUriTarget(getParamUrl(connectionParams) + "\\" + contentId);
            using (SvnClientEx client = createSvnClient(connectionParams))
            {
                // Reads the item's last-changed revision before downloading. A missing item throws
                // ContentNotFoundException from getRevision, outside the catch below.
                newContentVersion = getRevisionAsString(client, contentIdUri);
                // Example: the caller holds "41", the repository reports "42" and
                // throwIfVersionChanged is true, so nothing is downloaded and
                // ContentChangedException carries both values.
                if (throwIfVersionChanged && newContentVersion != contentVersion)
                {
                    throw new ContentChangedException(contentId, contentVersion, newContentVersion);
                }

                string versionAfterDownload;
                byte[] ret;
                try
                {
                    using (MemoryStream tempFile = new MemoryStream())
                    {
                        // The whole file is buffered in memory, then rewound so the copy loop
                        // reads from the start.
                        client.WriteSafe(contentIdUri, tempFile);

                        // Read from file back
                        tempFile.Seek(0, SeekOrigin.Begin);

                        // Create byte array from the file
                        int numBytesToRead;
                        {
                            long lngth = tempFile.Length;
                            // A byte array is indexed by int, so content longer than int.MaxValue
                            // bytes is refused.
                            if (lngth > int.MaxValue) throw new IOException("File is too big."); 
                            numBytesToRead = (int) lngth;
                        }

                        ret = new byte[numBytesToRead];
                        int numBytesRead = 0;
                        // Read may return fewer bytes than asked, so the loop advances the offset
                        // until the remaining count reaches zero. A zero return before that means
                        // the stream ended early.
                        while (numBytesToRead != 0) 
                        {
                            int n = tempFile.Read(ret, numBytesRead, numBytesToRead);
                            
                            // Break when the end of the file is reached. 
                            if (n == 0) throw new EndOfStreamException();

                            numBytesRead += n;
                            numBytesToRead -= n;
                        }

                        // A second revision read, taken once the bytes are in hand, detects a
                        // commit that landed during the download.
                        versionAfterDownload = getRevisionAsString(client, contentIdUri);
                    }
                }
                catch (SvnRepositoryIOException)
                {
                    // A repository I/O failure during the download is reported as missing content;
                    // other exceptions pass through unchanged.
                    throw new ContentNotFoundException(contentId);
                }

                // Check version
                if (throwIfVersionChanged)
                {
                    // In strict mode, a commit between the two reads aborts with the post-download
                    // revision.
                    if (newContentVersion != versionAfterDownload)
                        throw new ContentChangedException(contentId, contentVersion, versionAfterDownload);
                }
                else
                {
                    // In lenient mode, the reported version is the one read after the download.
                    newContentVersion = versionAfterDownload;
                }

                return ret;
            }
        }

        public override bool IsContentIncluded(ContentAccessInfo request,
            string contentId)
        {
            // Only an explicit Include status counts; any other status is treated as excluded.
            return request.FileInclusionFilter.GetInclusionInfo(contentId) ==
                               InclusionStatus.Include;
        }

        public override void SetContent(ConnectionParam[] connectionParams, string exportContentId, byte[] data)
        {
            // Allows up to 30 retries on a locked working copy, 2 seconds apart. The count is
            // tested before it is decremented, so retries happen with 30 down to 1 remaining and
            // the 31st failure rethrows, after about 60 seconds of waiting.
            int maxRetryCount = 30;
            while (true)
            {
                try
                {
                    using (SvnClientEx client = createSvnClient(connectionParams))
                    {
                        // We work in a working copy
                        string localFile = createWorkingCopy(exportContentId, client);
                        // createWorkingCopy has already updated the file from the repository, so a
                        // file missing on disk here is new to the repository and must be added
                        // before the commit.
                        bool addNeeded = !File.Exists(localFile);

                        // Save data to local file
                        using (FileStream fs = File.Open(localFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                        {
                            // OpenOrCreate does not truncate, so the length is set to the new data
                            // size first; otherwise a shorter payload would leave the tail of the
                            // old file behind.
                            fs.SetLength(data.Length);
                            fs.Write(data, 0, data.Length);
                        }

                        // Issue commit...
                        SvnCommitArgs args = new SvnCommitArgs
                        {
                            LogMessage = string.Format("{0} {1}", DateTime.Now, exportContentId),
                        };

                        // Add file if new
                        if (addNeeded)
                        {
                            client.AddSafe(localFile);
                        }

                        // Commits only this one file, and the loop ends only after a successful
                        // commit.
                        client.CommitSafe(localFile, args);

                        break;
                    }
                }
                catch (ConnectorException ex)
                {
                    // The working copy folder is shared by every call on the same repository root,
                    // so only a ConnectorException whose ErrorCode names a working-copy lock is
                    // retried. Every other error, and the lock error once retries run out, is
                    // rethrown.
                    if (ex.ErrorCode == "SvnWorkingCopyLockException")
                    {
                        if (maxRetryCount-- > 0)
                        {
                            Thread.Sleep(2000);
                            continue;
                        }
                    }
                    throw;
                }
            }
        }

        public override string GetFilterConfig(ConnectionParam[] connectionParams, string filterConfigId)
        {
            using (SvnClientEx client = createSvnClient(connectionParams))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // filterConfigId is used as a full repository URL, not as a path relative to
                    // ServerUrl.
                    SvnUriTarget target = createSvnUriTarget(filterConfigId);
                    try
                    {
                        client.WriteSafe(target, memoryStream);
                    }
                    catch(SvnFileSystemException)
                    {
                        // A file-system error from the repository is mapped to
                        // FilterConfigNotFoundException; other failures pass through.
                        throw new FilterConfigNotFoundException(filterConfigId);
                    }
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    // StreamReader decodes as UTF-8 by default and honours a byte-order mark.
                    StreamReader reader = new StreamReader(memoryStream);
                    return reader.ReadToEnd();
                }
            }
        }

        private string createWorkingCopy(string exportContentId, SvnClientEx client)
        {
            // exportContentId must be an absolute URL; the Uri constructor throws otherwise.
            Uri uri = new Uri(exportContentId);
            string repositoryRoot = client.GetRepositoryRootSafe(uri).ToString();
            string localPath = getWorkingCopyFolder(repositoryRoot);
            Directory.CreateDirectory(localPath);

            List<string> exportFolder = uri.ToString().Remove(0, repositoryRoot.Length)
                .Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();
            return checkOutPath(exportFolder, repositoryRoot, localPath, client);
        }

        private string checkOutPath(List<string> path, string repositoryRoot, string localPath, SvnClientEx client)
        {
            string repoPath = repositoryRoot;
            string localParentPath = localPath;

            // Check out whole repository
            SvnCheckOutArgs coArgs = new SvnCheckOutArgs { Depth = SvnDepth.Empty };

            // The repository root is checked out with empty depth, so only its top folder exists
            // locally; nothing below it is fetched until the loop asks for it.
            client.CheckOutSafe(new Uri(repoPath), localParentPath, coArgs);

            for (int i = 0; i < path.Count; ++i)
            {
                // Both paths grow by one segment per step, the URL with '/' and the local path
                // with the platform separator, so they stay aligned.
                repoPath = PathOperations.Combine(repoPath, path[i]);
                localParentPath = Path.Combine(localParentPath, path[i]);

                // Every segment but the last is a folder; the last is the file itself.
                if (i < path.Count - 1)
                {
                    // check if it is versioned and update or check it out
                    if (!Directory.Exists(localParentPath))
                    {
                        // url of entry
                        var repoPathUri = new Uri(repoPath);
                        // Check folder (not the file)
                        SvnTarget target = createSvnUriTarget(repoPath);
                        Collection<SvnInfoEventArgs> info;
                        // A folder absent locally is looked up remotely without throwing. If it
                        // does not exist in the repository, it is created there directly with its
                        // own commit, then checked out with empty depth. A folder that already
                        // exists locally is left as it is.
                        if (!client.GetInfoSafe(target, new SvnInfoArgs { ThrowOnError = false }, out info))
                        {
                            // Add directory
                            client.RemoteCreateDirectorySafe(repoPathUri, new SvnCreateDirectoryArgs { LogMessage = "Creating directory: " + localParentPath });
                        }

                        // We checked this prefix out
                        client.CheckOutSafe(repoPathUri, localParentPath, coArgs);
                    }
                }
                else
                {
                    // Updating the file path fetches the file if the repository has it. If not,
                    // nothing appears on disk and SetContent adds the file.
                    client.UpdateSafe(localParentPath);
                }

            }

            // Returns the local file path, not a folder.
            return localParentPath;
        }

        private string getWorkingCopyFolder(string url)
        {
            // Working copies live under temp/<friendly name>/<hash of the root URL text>, so calls
            // for the same repository root share one working copy while different roots stay
            // apart.
            string root = Path.Combine(ServerApp.GetTemporaryFolder(), this.GetConnectorInfo().FriendlyName);
            return Path.Combine(root, url.GetHashCode().ToString());
        }

        public override string[] GetChildContainers(string fullPath, ConnectionParam[] connectionParams)
        {
            if(string.IsNullOrEmpty(fullPath))
            {
                // An empty path asks for the top level, and the single answer is the repository
                // root derived from ServerUrl.
                return new string[] { getRepositoryRoot(connectionParams).ToString() };
            }
            SvnUriTarget target  = createSvnUriTarget(fullPath);
            Collection<SvnListEventArgs> list;
            SvnListArgs args = new SvnListArgs
            {
                Depth = SvnDepth.Children,
                RetrieveEntries = SvnDirEntryItems.Kind
            };
            using (SvnClientEx client = createSvnClient(connectionParams))
            {
                client.GetListSafe(target, args, out list);
            }
            // A Children listing also reports the listed folder itself with an empty Path, so that
            // entry is dropped along with the files.
            var filtered = list.Where(l => l.Entry.NodeKind == SvnNodeKind.Directory && !string.IsNullOrEmpty(l.Path));
            return filtered.Select(l => l.Name).ToArray();
        }

        public override string[] GetChildObjects(string fullPath, ConnectionParam[] connectionParams)
        {
            string myFulPath = fullPath;
            SvnUriTarget target  = createSvnUriTarget(myFulPath);
            Collection<SvnListEventArgs> list;
            SvnListArgs args = new SvnListArgs
            {
                Depth = SvnDepth.Children,
                RetrieveEntries = SvnDirEntryItems.Kind

            };
            using (SvnClientEx client = createSvnClient(connectionParams))
            {
                client.GetListSafe(target, args, out list);
            }
            // Keeps files only, so folders, including the listed folder itself, are left out.
            // Names are returned without their parent path.
            var filtered = list.Where(l => l.Entry.NodeKind == SvnNodeKind.File);
            return filtered.Select(l => l.Name).ToArray();
        }

        #endregion

        #region Internals

        internal static bool getParamRecursive(ConnectionParam[] connectionParams)
        {
            // SingleOrDefault throws if the key appears more than once; a missing key gives
            // ArgumentException.
            ConnectionParam par = connectionParams.SingleOrDefault(l => l.Key == ConnectionParamKeys.Recursive);
            if (par == null) throw new ArgumentException("Recursive missing from connection parameters.");
            // Uses the same exact "True" comparison as the properties control, so "true" reads as
            // false.
            return par.Value == bool.TrueString;
        }

        internal static string getParamUrl(ConnectionParam[] connectionParams)
        {
            ConnectionParam par = connectionParams.SingleOrDefault(l => l.Key == ConnectionParamKeys.ServerUrl);
            if (par == null) throw new ArgumentException("ServerUrl missing from connection parameters.");
            return par.Value;
        }

        internal static string getParamUserName(ConnectionParam[] connectionParams)
        {
            ConnectionParam par = connectionParams.SingleOrDefault(l => l.Key == ConnectionParamKeys.UserName);
            if (par == null) throw new ArgumentException("UserName missing from connection parameters.");
            return par.Value;
        }

        internal static string getParamPassword(ConnectionParam[] connectionParams)
        {
            ConnectionParam par = connectionParams.SingleOrDefault(l => l.Key == ConnectionParamKeys.Password);
            if (par == null) throw new ArgumentException("Password missing from connection parameters.");
            return par.Value;
        }

        internal static NetworkCredential getParamCredentials(ConnectionParam[] connectionParams)
        {
            return new NetworkCredential(getParamUserName(connectionParams), getParamPassword(connectionParams));
        }

        internal static SvnClientEx createSvnClient(ConnectionParam[] connectionParams)
        {
            SvnClientEx client = new SvnClientEx();
            // The user name and password are required parameters; if either is missing, client
            // creation throws before any connection is made.
            client.Authentication.DefaultCredentials = getParamCredentials(connectionParams);
            return client;
        }

        internal static SvnUriTarget createSvnUriTarget(string uri)
        {
            string encodedUri = HttpUtility.UrlEncode(uri);
            // svn 'uri' has a format of "http://hostname/server#path", therefore special. chars may be OK in url
            // but '#' should still be encoded
            string result = uri.Replace("#", HttpUtility.UrlEncode("#"));
            // Only '#' is percent-encoded (to %23); other characters pass through as given.
            SvnUriTarget target = new SvnUriTarget(result);
            return target;
        }

        private long getRevision(SvnClientEx svnClient, SvnUriTarget uriTarget)
        {
            SvnInfoEventArgs target;
            // Uses the item's last-changed revision rather than the repository head, so commits
            // elsewhere in the repository do not count as a change.
            if (svnClient.GetInfoSafe(uriTarget, out target))
            {
                return target.LastChangeRevision;
            }
            // A missing item is reported as ContentNotFoundException, named by the target's text.
            throw new ContentNotFoundException(uriTarget.ToString());
        }

        private string getRevisionAsString(SvnClientEx svnClient, SvnUriTarget uriTarget)
        {
            return getRevision(svnClient, uriTarget).ToString();
        }

        internal static Uri getRepositoryRoot(ConnectionParam[] connectionParams)
        {
            using (SvnClientEx client = createSvnClient(connectionParams))
            {
                // Asks the server for the root of the repository that contains ServerUrl.
                return client.GetRepositoryRootSafe(new Uri(getParamUrl(connectionParams)));
            }
        }

        internal static string trimURL(string URL)
        {
            return URL.Trim(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
        }

        #endregion

        public override V1Interfaces.Edition GetActivatedEdition()
        {
            return ServerApp.GetEdition(2000);
        }

        public override bool SupportsImportSettings()
        {
            return true;
        }
    }
}
