using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils.Modules;
using RentaZo.CP.Connectors.Git.GitClient;
using RentaZo.CP.Connectors.Git.GitClient.Credentials;
using RentaZo.CP.Connectors.Interfaces;
using RentaZo.CP.Connectors.Interfaces.Exceptions;
using RentaZo.CP.Connectors.Interfaces.Gui;

namespace RentaZo.CP.Connectors.Git
{
    /// <summary>
    /// Connector that lists, reads and commits files in a Git repository, through a local clone
    /// (GitClient.Repository): each call fetches the remote, reads from its branch as fetched, and
    /// commits and pushes exports on the local branch. Written from the connector interfaces (230),
    /// the connection keys and the GitClient classes of this part, as the Subversion director does.
    /// </summary>
    public class GitDirector : ConnectorDirector, IModule
    {
        public bool IsActivated
        {
            get { return true; }
        }

        public void Initialize()
        {
        }

        public void Cleanup()
        {
        }

        /// <summary>
        /// The friendly name also names the clones' folder under the temporary folder.
        /// </summary>
        public override ConnectorInfo GetConnectorInfo()
        {
            return new ConnectorInfo("Git connector", null, false, "(C) Bridarix", "git");
        }

        /// <summary>
        /// Example result: root/out/relative path/name_&lt;TrgLangIso3&gt;.ext.
        /// </summary>
        public override string GetDefaultExportPathRule()
        {
            return string.Format("{0}/out/{1}/{2}_{3}.{4}",
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.RootFolderUrl),
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.RelativePath),
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.OrigFileName),
                "<TrgLangIso3>",
                new ExportRuleToken(ExportRuleToken.ExportRuleTokenType.OrigFileExt));
        }

        private static readonly GitPathOperations pathOperations = new GitPathOperations();
        public override IPathOperations PathOperations { get { return pathOperations; } }

        public override IConnectionPropertiesControl CreateConnectionPropertiesControl()
        {
            return new Gui.ConnectionPropertiesControl();
        }

        public override void ShowOptionsDialog(Form parentForm)
        {
            throw new NotImplementedException();
        }

        private static readonly UpdateMethod[] availableUpdateMethods = { UpdateMethod.Version };
        public override IEnumerable<UpdateMethod> AvailableUpdateMethods { get { return availableUpdateMethods; } }

        /// <summary>
        /// The files of the branch (all levels with Recursive), each run through the inclusion
        /// filter; ContentId is the path in the tree, Version the file's hash.
        /// </summary>
        public override ContentObjectInfo[] GetContentObjectInfoList(ContentAccessInfo request)
        {
            string branch;
            Repository repository = open(request.ConnectionParams, out branch);
            var options = new GetTreeEntriesOptions { GetDetails = true, Recursive = getParam(request.ConnectionParams, ConnectionParamKeys.Recursive) == bool.TrueString };
            return repository.GetFileList(branch, string.Empty, options).Select(f =>
            {
                FilterResult fr = request.FileInclusionFilter.RunFilter(f.Path);
                return new ContentObjectInfo { Name = f.Name, ContentId = f.Path, Inclusion = fr.InclusionStatus, Version = f.Hash, Size = (int)f.Size, TargetLangCodes = fr.TargetLangCodes };
            }).ToArray();
        }

        public override ConnectorExportRuleToken[] GetExportRuleTokens()
        {
            return ExportRuleToken.GetAllTokens();
        }

        /// <summary>
        /// The file as the remote holds it now. With throwIfVersionChanged, another hash than
        /// contentVersion raises ContentChangedException.
        /// </summary>
        public override byte[] GetContent(ConnectionParam[] connectionParams, string contentId, string contentVersion, bool throwIfVersionChanged, out string newContentVersion)
        {
            if (string.IsNullOrEmpty(contentId))
                throw new ArgumentException("ContentId cannot be null or empty");
            string branch;
            Repository repository = open(connectionParams, out branch);
            TreeEntry info = findFile(repository, branch, contentId, () => new ContentNotFoundException(contentId));
            newContentVersion = info.Hash;
            if (throwIfVersionChanged && newContentVersion != contentVersion)
                throw new ContentChangedException(contentId, contentVersion, newContentVersion);
            return repository.GetFileBytes(branch, contentId);
        }

        public override bool IsContentIncluded(ContentAccessInfo request, string contentId)
        {
            return request.FileInclusionFilter.GetInclusionInfo(contentId) == InclusionStatus.Include;
        }

        /// <summary>
        /// Adds or replaces the file in the local branch as one commit and pushes it. The export id
        /// is the repository URL followed by the path, as the export path rule makes it.
        /// </summary>
        public override void SetContent(ConnectionParam[] connectionParams, string exportContentId, byte[] data)
        {
            string branch;
            Repository repository = open(connectionParams, out branch);
            string localBranch = getBranchName(connectionParams, repository);
            repository.EnsureLocalBranch(localBranch);
            string path = relativePath(connectionParams, exportContentId);
            repository.Commit(localBranch, path, data, string.Format("{0} {1}", DateTime.Now, path), "rentaZo CP", "cp@localhost");
            repository.Push(localBranch);
        }

        /// <summary>
        /// The text of a file of the branch, by its path or full id.
        /// </summary>
        public override string GetFilterConfig(ConnectionParam[] connectionParams, string filterConfigId)
        {
            string branch;
            Repository repository = open(connectionParams, out branch);
            string path = relativePath(connectionParams, filterConfigId);
            findFile(repository, branch, path, () => new FilterConfigNotFoundException(filterConfigId));
            using (var reader = new StreamReader(new MemoryStream(repository.GetFileBytes(branch, path))))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// An empty path gives the repository URL as the only container; else the folder names one
        /// level under the path.
        /// </summary>
        public override string[] GetChildContainers(string fullPath, ConnectionParam[] connectionParams)
        {
            if (string.IsNullOrEmpty(fullPath))
                return new[] { getParam(connectionParams, ConnectionParamKeys.RepositoryUrl) };
            string branch;
            Repository repository = open(connectionParams, out branch);
            return repository.GetFolderList(branch, relativePath(connectionParams, fullPath)).Select(f => f.Name).ToArray();
        }

        public override string[] GetChildObjects(string fullPath, ConnectionParam[] connectionParams)
        {
            string branch;
            Repository repository = open(connectionParams, out branch);
            return repository.GetFileList(branch, relativePath(connectionParams, fullPath ?? string.Empty)).Select(f => f.Name).ToArray();
        }

        public override Edition GetActivatedEdition()
        {
            return ServerApp.GetEdition(2000);
        }

        public override bool SupportsImportSettings()
        {
            return true;
        }

        #region Internals

        /// <summary>
        /// A missing key raises ArgumentException, as the Subversion director's parameters do.
        /// </summary>
        internal static string getParam(ConnectionParam[] connectionParams, string key)
        {
            ConnectionParam par = connectionParams.SingleOrDefault(p => p.Key == key);
            if (par == null) throw new ArgumentException(key + " missing from connection parameters.");
            return par.Value;
        }

        /// <summary>
        /// The credentials the AuthenticationType setting names (an AuthenticationType name; the
        /// system's default login for an empty or unknown one).
        /// </summary>
        internal static CredentialsFactory createCredentialsFactory(ConnectionParam[] connectionParams)
        {
            AuthenticationType type;
            if (!Enum.TryParse(getParam(connectionParams, ConnectionParamKeys.AuthenticationType), out type))
                type = AuthenticationType.Default;
            switch (type)
            {
                case AuthenticationType.UserNamePassword:
                    return CredentialsFactory.GetUserNamePasswordCredentialsFactory(getParam(connectionParams, ConnectionParamKeys.UserName), getParam(connectionParams, ConnectionParamKeys.Password));
                case AuthenticationType.GitHubPersonalAccessToken:
                    return CredentialsFactory.GetGitHubPersonalAccessTokenCredentialsFactory(getParam(connectionParams, ConnectionParamKeys.Password));
                case AuthenticationType.GitLabPersonalAccessToken:
                    return CredentialsFactory.GetGitLabPersonalAccessTokenCredentialsFactory(getParam(connectionParams, ConnectionParamKeys.Password));
                case AuthenticationType.BitbucketAppPassword:
                    return CredentialsFactory.GetBitbucketAppPasswordCredentialsFactory(getParam(connectionParams, ConnectionParamKeys.UserName), getParam(connectionParams, ConnectionParamKeys.Password));
                default:
                    return CredentialsFactory.GetDefaultCredentialsFactory();
            }
        }

        /// <summary>
        /// The local clone, brought up to date: cloned into the working directory on first use,
        /// fetched afterwards. An empty WorkingDirectory setting gives one folder per repository URL
        /// under &lt;temp&gt;/&lt;friendly name&gt;. The branch read is the remote's as fetched.
        /// </summary>
        private Repository open(ConnectionParam[] connectionParams, out string remoteBranch)
        {
            string url = getParam(connectionParams, ConnectionParamKeys.RepositoryUrl);
            string workingDirectory = getParam(connectionParams, ConnectionParamKeys.WorkingDirectory);
            if (string.IsNullOrEmpty(workingDirectory))
            {
                string root = Path.Combine(ServerApp.GetTemporaryFolder(), GetConnectorInfo().FriendlyName);
                Directory.CreateDirectory(root);
                workingDirectory = Path.Combine(root, url.GetHashCode().ToString());
            }
            CredentialsFactory credentials = createCredentialsFactory(connectionParams);
            Repository repository;
            if (Repository.IsValidWorkingDirectory(workingDirectory))
            {
                repository = new Repository(workingDirectory, credentials);
                repository.Fetch();
            }
            else
            {
                repository = new Repository(new Uri(url), workingDirectory, credentials);
                repository.Clone();
            }
            remoteBranch = Repository.GetRemoteBranchName(getBranchName(connectionParams, repository));
            return repository;
        }

        /// <summary>
        /// The Branch setting; empty, the branch the clone started on.
        /// </summary>
        private static string getBranchName(ConnectionParam[] connectionParams, Repository repository)
        {
            string branch = getParam(connectionParams, ConnectionParamKeys.Branch);
            return string.IsNullOrEmpty(branch) ? repository.Head : branch;
        }

        /// <summary>
        /// The path in the tree: an id starting with the repository URL loses it.
        /// </summary>
        private static string relativePath(ConnectionParam[] connectionParams, string id)
        {
            string url = getParam(connectionParams, ConnectionParamKeys.RepositoryUrl).TrimEnd('/', '\\');
            if (id.StartsWith(url, StringComparison.Ordinal))
                id = id.Substring(url.Length);
            return pathOperations.Trim(id);
        }

        /// <summary>
        /// The file's entry; a path the branch does not hold gives the caller's exception.
        /// </summary>
        private static TreeEntry findFile(Repository repository, string branch, string path, Func<ConnectorException> notFound)
        {
            string folder = pathOperations.GetDirectoryName(path);
            IList<TreeEntry> files;
            try
            {
                files = repository.GetFileList(branch, folder);
            }
            catch (ArgumentException)
            {
                throw notFound();
            }
            catch (Exception e) when (e.GetType() == typeof(Exception))
            {
                // The folder is missing or no folder.
                throw notFound();
            }
            if (!files.Any(f => f.Path == path))
                throw notFound();
            return repository.GetFileInfo(branch, path);
        }

        #endregion
    }

    /// <summary>
    /// The kinds of login the AuthenticationType setting names, one a credentials factory.
    /// </summary>
    public enum AuthenticationType
    {
        Default,
        UserNamePassword,
        GitHubPersonalAccessToken,
        GitLabPersonalAccessToken,
        BitbucketAppPassword
    }
}
