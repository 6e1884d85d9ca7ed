using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LibGit2Sharp;
using LibGit2Sharp.Handlers;
using RentaZo.CP.Connectors.Git.GitClient.Credentials;

namespace RentaZo.CP.Connectors.Git.GitClient
{
    /// <summary> A git repository. </summary>
    internal class Repository
    {
        /// <summary>
        /// Prepended to a local branch name to look up its tracking branch under the "origin"
        /// remote, e.g. "main" becomes "origin/main".
        /// </summary>
        private const string RemoteBranchPrefix = "origin/";
        /// <summary>
        /// Canonical prefix of local branch references; stripped to turn "refs/heads/main" into
        /// "main".
        /// </summary>
        private const string LocalBranchRefPrefix = "refs/heads/";

        /// <summary>
        /// The remote repository URL.
        /// </summary>
        private readonly Uri remoteRepositoryUrl;

        /// <summary>
        /// The path to the local working directory.
        /// </summary>
        private readonly string workingDirectory;

        /// <summary>
        /// The cached head of the local repository. The value is <c>null</c> until it is first determined.
        /// </summary>
        private string head;
        
        /// <summary>
        /// Asked for a fresh credentials provider at the start of each network operation, so retry
        /// counts are not shared between operations.
        /// </summary>
        private readonly CredentialsFactory credentialsFactory;
        /// <summary>
        /// Set only by the constructor for an existing clone or by a successful Clone; it decides
        /// which message CheckWorkingDirectory throws.
        /// </summary>
        private bool localRepositoryExists;
        /// <summary>
        /// Checked by the progress, transfer and tip-update callbacks; once cancellation is
        /// requested they return false, which makes the library stop the operation.
        /// </summary>
        private CancellationToken cancellationToken;

        /// <summary>
        /// Gets the URL of the remote repository.
        /// </summary>
        /// <value>
        /// The remote repository URL.
        /// </value>
        public Uri RemoteRepositoryUrl => remoteRepositoryUrl;

        /// <summary>
        /// Gets the local repository working directory.
        /// </summary>
        /// <value>
        /// The local repository working directory.
        /// </value>
        public string WorkingDirectory => workingDirectory;

        /// <summary>
        /// Gets a value indicating whether the local repository exists.
        /// </summary>
        /// <value>
        /// <c>true</c> if the local repository exists; <c>false</c> otherwise.
        /// </value>
        public bool LocalRepositoryExists => localRepositoryExists;

        /// <summary>
        /// Gets the head of the local repository's working directory.
        /// </summary>
        /// <value>
        /// The head of the local repository's working directory.
        /// This is the name of the active branch of the working directory.
        /// The value is <c>null</c> if there is no current branch.
        /// </value>
        public string Head
        {
            get
            {
                // The cached name is returned without reopening the repository, so a branch switch
                // made after the first read is not seen here.
                if (head != null)
                {
                    return head;
                }

                using (var repository = new LibGit2Sharp.Repository(workingDirectory))
                {
                    // The branch flagged as the repository head is the checked-out one; with no
                    // checkout, or a detached head, none is flagged.
                    var currentBranch = repository.Branches.FirstOrDefault(b => b.IsCurrentRepositoryHead);
                    if (currentBranch == null)
                    {
                        // Null is not cached, so every later read opens the repository and looks
                        // again until a current branch is found.
                        return null;
                    }

                    head = currentBranch.FriendlyName;
                    return head;
                }
            }
        }

        /// <summary>
        /// Occurs when the operation is in progress and reports the current status.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Occurs when the operation is completed.
        /// </summary>
        public event EventHandler<CompletedEventArgs> Completed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Repository"/> class.
        /// The local working directory does not contains a clone of the remote repository.
        /// </summary>
        /// <param name="remoteRepositoryUrl">The URL of the remote repository.</param>
        /// <param name="workingDirectory">The local working directory.</param>
        /// <param name="credentialsFactory">The credential factory.</param>
        /// <param name="cancellationToken">An optional object that can be used to request the cancellation of a long running operation.</param>
        /// <exception cref="ArgumentNullException"><paramref name="remoteRepositoryUrl"/>, <paramref name="workingDirectory"/> or <paramref name="credentialsFactory"/> is <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">The path argument in <paramref name="workingDirectory"/> is not an empty folder or non-existing folder with an existing parent folder.</exception>
        public Repository(Uri remoteRepositoryUrl, string workingDirectory, CredentialsFactory credentialsFactory, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (remoteRepositoryUrl == null)
            {
                throw new ArgumentNullException(nameof(remoteRepositoryUrl));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            // Checked before the factory null check, so a bad folder is reported first even when
            // the factory is also null.
            if (!IsValidFolderForCloning(workingDirectory))
            {
                throw new InvalidOperationException($@"The path ""{workingDirectory}"" does not points to a folder where the remote repository can be cloned.");
            }
            
            if (credentialsFactory == null)
            {
                throw new ArgumentNullException(nameof(credentialsFactory));
            }

            // The clone has not been made yet; Clone sets this to true only after it succeeds.
            localRepositoryExists = false;
            this.remoteRepositoryUrl = remoteRepositoryUrl;
            this.workingDirectory = workingDirectory;
            this.credentialsFactory = credentialsFactory;
            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Repository"/> class.
        /// The local working directory contains a clone of the remote repository.
        /// </summary>
        /// <param name="workingDirectory">Path to the local working directory.</param>
        /// <param name="credentialsFactory">The credential factory.</param>
        /// <param name="cancellationToken">An optional object that can be used to request the cancellation of a long running operation.</param>
        /// <exception cref="ArgumentNullException"><paramref name="workingDirectory"/> or <paramref name="credentialsFactory"/> is null.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="workingDirectory"/> path does not points to a valid working directory.</exception>
        public Repository(string workingDirectory, CredentialsFactory credentialsFactory, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            // Rejects paths that are not a repository and paths that point at the ".git" folder
            // itself, so the working directory is always its parent.
            if (!IsValidWorkingDirectory(workingDirectory))
            {
                throw new InvalidOperationException($@"The path ""{workingDirectory}"" is not a valid working directory.");
            }

            if (credentialsFactory == null)
            {
                throw new ArgumentNullException(nameof(credentialsFactory));
            }

            localRepositoryExists = true;
            this.workingDirectory = workingDirectory;
            // Read from the "origin" remote of the existing clone; this is null when that remote
            // is missing.
            remoteRepositoryUrl = GetRemoteRepositoryUrl(workingDirectory);
            this.credentialsFactory = credentialsFactory;
            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Determines whether path points to a valid working directory.
        /// </summary>
        /// <param name="path">The path to the local working directory.</param>
        /// <returns>
        ///   <c>true</c> if the path points to a valid working directory otherwise, <c>fasle</c>.
        /// </returns>
        /// <exception cref="ArgumentException"><paramref name="path"/> is null.</exception>
        public static bool IsValidWorkingDirectory(string path)
        {
            if (path == null)
            {
                throw new ArgumentException("path");
            }

            // The library also accepts the ".git" folder itself as valid, so the checks below
            // reject that form separately.
            if (!LibGit2Sharp.Repository.IsValid(path))
            {
                return false;
            }

            // Both separator forms are tested because a path may use either "\\" or "/" before
            // ".git".
            if (path.Equals(@".git", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (path.EndsWith($@"{System.IO.Path.DirectorySeparatorChar}.git", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (path.EndsWith($@"{System.IO.Path.AltDirectorySeparatorChar}.git", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the remote repository URL used to clone the repository.
        /// </summary>
        /// <param name="workingDirectory">The path to the local working directory.</param>
        /// <returns>The URL of the remote repository used to clone <paramref name="workingDirectory"/></returns>
        /// <exception cref="ArgumentException">The path argument in <paramref name="workingDirectory"/> is null.</exception>
        /// <exception cref="Exception">The path argument in <paramref name="workingDirectory"/> is not a valid working directory.
        /// <see cref="IsValidWorkingDirectory"/></exception>
        public static Uri GetRemoteRepositoryUrl(string workingDirectory)
        {
            if (workingDirectory == null)
            {
                throw new ArgumentException(nameof(workingDirectory));
            }

            if (!IsValidWorkingDirectory(workingDirectory))
            {
                throw new Exception($@"The path ""{workingDirectory}"" is not a valid git working directory.");
            }

            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                // Only the remote named "origin" is consulted, matching the remote used by Fetch
                // and Push.
                using (var remote = repository.Network.Remotes.FirstOrDefault(r => r.Name == "origin"))
                {
                    return remote == null ? null : new Uri(remote.Url);
                }
            }
        }

        /// <summary>
        /// Gets the the name of all local branches in a remote repository.
        /// </summary>
        /// <param name="remoteRepositoryUrl">The URL of the repository.</param>
        /// <param name="credentialsFactory">The credential factory.</param>
        /// <returns>
        /// The list of all local branch names.
        /// </returns>
        /// <exception cref="AuthenticationException">There are at least two authentication attempts using the <paramref name="credentialsFactory"/> and all of them failed.</exception>
        public static IEnumerable<string> GetBranchNames(
            Uri remoteRepositoryUrl,
            CredentialsFactory credentialsFactory)
        {
            var credentialsProvider = credentialsFactory.GetCredentialsProvider();
            try
            {
                // Lists references on the server without a local clone; only "refs/heads/" entries
                // are kept and shortened, e.g. "refs/heads/main" becomes "main".
                return LibGit2Sharp.Repository.ListRemoteReferences(remoteRepositoryUrl.ToString(), (url, user, cred) => credentialsProvider.GetCredentials()).
                    Where(x => x.IsLocalBranch).
                    Select(x => GetLocalBranchFriendlyName(x.CanonicalName));
            }
            catch (LibGit2SharpException)
            {
                // More than one credentials attempt means the server refused what was offered, so
                // the failure is reported as an authentication error and not as the raw library
                // error.
                if (credentialsProvider.TryCount > 1)
                {
                    throw credentialsProvider.AuthenticationException;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines whether the path is a folder where the remote repository can be cloned.
        /// </summary>
        /// <param name="path">The path to folder where the local working directory is to be created.</param>
        /// <returns><c>true</c> if the path points to an empty folder or a non-existing folder with an existing parent folder otherwise, <c>false</c>.</returns>
        /// <exception cref="ArgumentException"><paramref name="path"/> is <c>null</c>.</exception>
        public static bool IsValidFolderForCloning(string path)
        {
            if (path == null)
            {
                throw new ArgumentException(nameof(path));
            }

            // Valid when the folder exists and is empty, or when nothing exists at the path and
            // its parent folder exists, so the clone can create the folder itself.
            return IsEmptyFolder(path) ||
                   !IsFolder(path) && !IsFile(path) && IsFolder(System.IO.Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Clones a remote repository to a local working directory.
        /// </summary>
        /// <returns><c>true</c> if the opertaion is completed, <c>false</c> if the operation is cancelled.</returns>
        /// <exception cref="LibGit2SharpException">A failure has occurred when cloning the repository.</exception>
        /// <exception cref="InvalidOperationException">The local repository has already been created.</exception>
        /// <exception cref="Exception">The working directory is a file or non-empty folder; or the parent folder of the working directory is not a folder.</exception>
        public bool Clone()
        {
            if (localRepositoryExists)
            {
                throw new InvalidOperationException("Local repository already exists.");
            }

            // Checked again here because the folder may have changed since the constructor
            // validated it.
            CheckCloneFolder(workingDirectory);

            var credentialsProvider = credentialsFactory.GetCredentialsProvider();
            var options = new CloneOptions
                          {
                              FetchOptions = {
                              CredentialsProvider = (url, user, cred) => credentialsProvider.GetCredentials(),
                              OnProgress = ProgressHandler,
                              OnTransferProgress = TransferProgressHandler,
                              OnUpdateTips = UpdateTipsHandler },
                              OnCheckoutProgress = CheckoutProgressHandler,
                              Checkout = false
                          };

            bool success = true;
            try
            {
                LibGit2Sharp.Repository.Clone(remoteRepositoryUrl.ToString(), workingDirectory, options);
                // Set only on success, so after a cancelled clone the next Clone call still passes
                // the "already exists" check; the partly written folder may then fail the
                // empty-folder check.
                localRepositoryExists = true;
            }
            catch (UserCancelledException)
            {
                success = false;
            }

            // Raised for both completion and cancellation, but not when any other exception
            // escapes.
            OnCompleted(new CompletedEventArgs(!success));
            return success;
        }

        /// <summary>
        /// Fetches all changed objects from the remote repository to the local repository.
        /// </summary>
        /// <returns><c>true</c> if the opertaion is completed, <c>false</c> if the operation is cancelled.</returns>
        /// <exception cref="LibGit2SharpException">A failure has occurred when fetching the repository.</exception>
        public bool Fetch()
        {
            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                return Fetch(repository);
            }
        }

        /// <summary>
        /// Gets all branches in the current working directory.
        /// </summary>
        /// <returns>The list of branches.</returns>
        /// <exception cref="Exception">The working directory is not a valid working directory.</exception>
        public IEnumerable<Branch> GetBranches()
        {
            CheckWorkingDirectory();

            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                // Materialised before the repository is disposed, because the library branches
                // cannot be used after that.
                return repository.Branches.Select(CreateBranchFromLibGit2SharpBranch).ToList();
            }
        }

        /// <summary>
        /// Creates a local branch from the tracked remote branch in the local working directory.
        /// If a local branch with the same name already exists and it is not the current head, it is replaced with the remote tracked branch.
        /// </summary>
        /// <param name="branchName">The name of the branch without reference to any remote.</param>
        /// <returns>The local branch.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="branchName"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="branchName"/> is empty string.</exception>
        /// <exception cref="Exception">The remote branch does not exist.</exception>
        public Branch EnsureLocalBranch(string branchName)
        {
            if (branchName == null)
            {
                throw new ArgumentNullException(nameof(branchName));
            }

            if (branchName.Length == 0)
            {
                throw new ArgumentException(@"The branchName argument cannot be an empty string.", nameof(branchName));
            }

            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                return EnsureLocalBranch(repository, branchName);
            }
        }

        /// <summary>
        /// Adds or updates a file with the specified content in a local branch and creates a commit in the history of the local branch.
        /// </summary>
        /// <param name="branchName">The name of the branch.</param>
        /// <param name="filePath">The path of the file.</param>
        /// <param name="fileContent">The bytes of the content of the file.</param>
        /// <param name="message">The commit message.</param>
        /// <param name="name">Name of the author of the change.</param>
        /// <param name="email">Email of the author of the change.</param>
        /// <exception cref="Exception">The <paramref name="branchName"/> is not the name of a local branch.</exception>
        /// <exception cref="ArgumentNullException">The <paramref name="message"/>, <paramref name="name"/> or <paramref name="email"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="message"/>, <paramref name="name"/> or <paramref name="email"/> is empty string.</exception>
        /// <exception cref="Exception">The working directory is not a valid working directory.</exception>
        public void Commit(
            string branchName,
            string filePath,
            byte[] fileContent,
            string message,
            string name,
            string email)
        {
            if (branchName == null)
            {
                throw new ArgumentNullException(nameof(branchName));
            }

            if (branchName.Length == 0)
            {
                throw new ArgumentException($@"The {nameof(branchName)} argument cannot be an empty string.", nameof(branchName));
            }

            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (filePath.Length == 0)
            {
                throw new ArgumentException($@"The {nameof(filePath)} argument cannot be an empty string.", nameof(filePath));
            }

            if (!FileNameUtil.IsValidPath(filePath))
            {
                throw new ArgumentNullException(nameof(filePath), $@"""{filePath}"" is not a valid git path.");
            }

            if (fileContent == null)
            {
                throw new ArgumentNullException(nameof(fileContent));
            }

            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (message.Length == 0)
            {
                throw new ArgumentException($@"The {nameof(message)} argument cannot be an empty string.", nameof(message));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (name.Length == 0)
            {
                throw new ArgumentException($@"The {nameof(name)} argument cannot be an empty string.", nameof(name));
            }

            if (email == null)
            {
                throw new ArgumentNullException(nameof(email));
            }

            if (email.Length == 0)
            {
                throw new ArgumentException($@"The {nameof(email)} argument cannot be an empty string.", nameof(email));
            }

            CheckWorkingDirectory();

            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                // Looked up by the name as given, so a name without "origin/" finds the local
                // branch made by EnsureLocalBranch.
                var branch = repository.Branches[branchName];
                if (branch == null)
                {
                    throw new Exception($@"Branch ""{branchName}"" not found.");
                }

                // Starts from the branch tip tree so the commit changes only the given file and
                // keeps every other entry as it is.
                var treeDefinition = TreeDefinition.From(branch.Tip.Tree);
                AddFile(repository, treeDefinition, filePath, fileContent);

                var tree = repository.ObjectDatabase.CreateTree(treeDefinition);
                var author = new Signature(name, email, DateTimeOffset.UtcNow);
                // The single parent is the current tip, so the new commit extends the branch
                // history; the final false leaves out cleanup of the message.
                var commit = repository.ObjectDatabase.CreateCommit(author, author, message, tree, new[] { branch.Tip }, false);

                // Only the branch reference is moved; the index and working directory are left
                // untouched, which matches a clone without a checkout.
                repository.Refs.UpdateTarget(repository.Refs[branch.CanonicalName], commit.Id, message);
            }
        }

        /// <summary>
        /// Pushes a local branch to the remote repository.
        /// </summary>
        /// <param name="branchName">The name of the branch.</param>
        /// <exception cref="ArgumentNullException"><paramref name="branchName"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="branchName"/> is empty string.</exception>
        /// <exception cref="Exception">The working directory is not a valid working directory.</exception>
        public void Push(string branchName)
        {
            if (branchName == null)
            {
                throw new ArgumentNullException(nameof(branchName));
            }

            if (branchName.Length == 0)
            {
                throw new ArgumentException($@"The {nameof(branchName)} argument cannot be an empty string.", nameof(branchName));
            }

            CheckWorkingDirectory();

            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                Push(repository, branchName);
            }
        }

        /// <summary>
        /// Gets the bytes of the content of the specified file in the specified branch.
        /// </summary>
        /// <param name="branchName">The name of the branch.</param>
        /// <param name="path">The path of the file.</param>
        /// <returns>The byte array with the content of the file.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="branchName"/> or <paramref name="path"/> is <c>null</c>, or <paramref name="path"/> is not a valid path.</exception>
        /// <exception cref="Exception">The local branch does not exists. The file does not exists. The path is not a file.</exception>
        public byte[] GetFileBytes(string branchName, string path)
        {
            if (branchName == null)
            {
                throw new ArgumentNullException(nameof(branchName));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (!FileNameUtil.IsValidPath(path))
            {
                // The thrown type does not match the failure; callers that catch ArgumentException
                // still catch it, since ArgumentNullException derives from it.
                throw new ArgumentNullException(nameof(path), $@"""{path}"" is not a valid git path.");
            }

            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                var branch = repository.Branches[branchName];
                if (branch == null)
                {
                    throw new Exception($@"Branch ""{branchName}"" not found.");
                }

                // The path is resolved inside the branch tip commit, so only committed content is
                // read.
                var treeEntry = branch.Tip[path];
                if (treeEntry == null)
                {
                    throw new Exception($@"Path ""{path}"" not found in the ""{branchName}"" branch.");
                }

                if (!(treeEntry.Target is Blob blob))
                {
                    throw new Exception($@"Path ""{path}"" is not a file in the repository in the ""{branchName}"" branch.");
                }

                using (var contentStream = blob.GetContentStream())
                {
                    // The buffer is sized from the blob, and one Read is expected to fill it; a
                    // shorter read is treated as a failure and not retried.
                    var bytes = new byte[blob.Size];
                    var count = contentStream.Read(bytes, 0, bytes.Length);
                    if (count != bytes.Length)
                    {
                        throw new Exception($"Could not read the whole file. {count} bytes read instead of {bytes.Length} bytes.");
                    }

                    return bytes;
                }
            }
        }

        /// <summary>
        /// Gets information about the specified file.
        /// </summary>
        /// <param name="branchName">The name of the branch.</param>
        /// <param name="path">The path of the file.</param>
        /// <returns>The <see cref="TreeEntry"/> object which describes the file.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="branchName"/> or <paramref name="path"/> is <c>null</c>, or <paramref name="path"/> is not a valid path.</exception>
        /// <exception cref="Exception">The local branch does not exists. The file does not exists. The path is not a file.</exception>
        public TreeEntry GetFileInfo(
            string branchName,
            string path)
        {
            if (branchName == null)
            {
                throw new ArgumentNullException(nameof(branchName));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (!FileNameUtil.IsValidPath(path))
            {
                throw new ArgumentNullException(nameof(path), $@"""{path}"" is not a valid git path.");
            }

            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                var branch = repository.Branches[branchName];
                if (branch == null)
                {
                    throw new Exception($@"Branch ""{branchName}"" not found.");
                }

                var treeEntry = branch.Tip[path];
                if (treeEntry == null)
                {
                    throw new Exception($@"Path ""{path}"" not found in the ""{branchName}"" branch.");
                }

                if (!(treeEntry.Target is Blob blob))
                {
                    throw new Exception($@"Path ""{path}"" is not a file in the repository in the ""{branchName}"" branch.");
                }

                return new TreeEntry
                       {
                           Name = treeEntry.Name,
                           Path = treeEntry.Path,
                           Hash = blob.Sha,
                           Size = blob.Size
                       };
            }
        }

        /// <summary>
        /// Gets the names of the files in the specified path.
        /// </summary>
        /// <param name="branchName">The name of the branch.</param>
        /// <param name="path">The path to the folder. <seealso cref="TreeEntry.Path"/></param>
        /// <param name="options">The options which specifies how the method gets the files.</param>
        /// <returns>List of names of the files in the specified path.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="branchName"/> or <paramref name="path"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="branchName"/> is empty string.</exception>
        /// <exception cref="Exception">The branch does not exist. The path does not exists or the path is not a folder.</exception>
        public IList<TreeEntry> GetFileList(string branchName, string path, GetTreeEntriesOptions options = null)
        {
            if (branchName == null)
            {
                throw new ArgumentNullException(nameof(branchName));
            }

            if (branchName.Length == 0)
            {
                throw new ArgumentException(@"The branchName argument cannot be an empty string.", nameof(branchName));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            // An empty path is allowed here and means the root tree of the branch.
            if (path.Length != 0 && !FileNameUtil.IsValidPath(path))
            {
                throw new ArgumentNullException(nameof(path), $@"""{path}"" is not a valid git path.");
            }

            return GetEntries(TreeEntryTargetType.Blob, branchName, path, options);
        }

        /// <summary>
        /// Gets the names of the folders under the specified path.
        /// </summary>
        /// <param name="branchName">The name of the branch.</param>
        /// <param name="path">The path to the folder. <seealso cref="TreeEntry.Path"/></param>
        /// <param name="options">The options which specifies how the method gets the folders.</param>
        /// <returns>List of names of the folders in the specified path.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="branchName"/> or <paramref name="path"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="branchName"/> is empty string.</exception>
        /// <exception cref="Exception">The branch does not exist. The path does not exists or the path is not a folder.</exception>
        public IList<TreeEntry> GetFolderList(string branchName, string path, GetTreeEntriesOptions options = null)
        {
            if (branchName == null)
            {
                throw new ArgumentNullException(nameof(branchName));
            }

            if (branchName.Length == 0)
            {
                throw new ArgumentException(@"The branchName argument cannot be an empty string.", nameof(branchName));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (path.Length != 0 && !FileNameUtil.IsValidPath(path))
            {
                throw new ArgumentNullException(nameof(path), $@"""{path}"" is not a valid git path.");
            }

            return GetEntries(TreeEntryTargetType.Tree, branchName, path, options);
        }

        /// <summary>
        /// Gets the names of the folders under the specified path in the head branch.
        /// </summary>
        /// <param name="path">The path to the folder. <seealso cref="TreeEntry.Path"/></param>
        /// <param name="options">The options which specifies how the method gets the folders.</param>
        /// <returns>List of names of the folders in the specified path.</returns>
        /// <exception cref="ArgumentNullException">The head branch or <paramref name="path"/> is <c>null</c>.</exception>
        /// <exception cref="Exception">The path does not exists or the path is not a folder.</exception>
        public IList<TreeEntry> GetFolderList(string path, GetTreeEntriesOptions options = null)
        {
            // When there is no current branch, Head is null and the call fails with
            // ArgumentNullException on the branch name.
            return GetFolderList(Head, path, options);
        }

        public static string GetRemoteBranchName(string localBranchName)
        {
            return RemoteBranchPrefix + localBranchName;
        }

        protected virtual void OnProgress(ProgressEventArgs args)
        {
            Progress?.Invoke(this, args);
        }

        protected virtual void OnCompleted(CompletedEventArgs args)
        {
            Completed?.Invoke(this, args);
        }

        /// <summary>
        /// Adds a file with the specified content to a tree definition.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="treeDefinition">The tree definition.</param>
        /// <param name="path">The path of the file.</param>
        /// <param name="content">The file content.</param>
        private static void AddFile(IRepository repository, TreeDefinition treeDefinition, string path, byte[] content)
        {
            using (var stream = new System.IO.MemoryStream(content, false))
            {
                // The stream is already at position zero; seeking again makes the blob always
                // start from the first byte.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                var blob = repository.ObjectDatabase.CreateBlob(stream);
                // Every file is stored as non-executable, whatever its previous mode in the tree
                // was.
                treeDefinition.Add(path, blob, Mode.NonExecutableFile);
            }
        }

        private void Push(IRepository repo, string branchName)
        {
            var branch = repo.Branches[branchName];
            if (branch == null)
            {
                throw new Exception($@"Branch ""{branchName}"" not found.");
            }

            var credentialsProvider = credentialsFactory.GetCredentialsProvider();
            var options = new PushOptions
                          {
                              CredentialsProvider = (url, user, cred) => credentialsProvider.GetCredentials()
                          };

            // Pushes to "origin" using the branch's upstream name; a branch without an upstream,
            // such as one not made by EnsureLocalBranch, gives a null reference spec.
            var origin = repo.Network.Remotes["origin"];
            repo.Network.Push(origin, branch.UpstreamBranchCanonicalName, options);
        }

        private bool Fetch(LibGit2Sharp.Repository repo)
        {
            var credentialsProvider = credentialsFactory.GetCredentialsProvider();
            var options = new FetchOptions
                          {
                              CredentialsProvider = (url, user, cred) => credentialsProvider.GetCredentials(),
                              OnProgress = ProgressHandler,
                              OnTransferProgress = TransferProgressHandler,
                              OnUpdateTips = UpdateTipsHandler
                          };

            var origin = repo.Network.Remotes["origin"];
            // Uses the refspecs configured for the remote, so remote-tracking branches are updated
            // the same way a normal fetch would update them.
            var refSpecs = origin.FetchRefSpecs.Select(x => x.Specification);

            bool success = true;
            try
            {
                Commands.Fetch(repo, origin.Name, refSpecs, options, null);
            }
            catch (UserCancelledException)
            {
                success = false;
            }

            OnCompleted(new CompletedEventArgs(!success));
            return success;
        }

        private void CheckWorkingDirectory()
        {
            if (LibGit2Sharp.Repository.IsValid(WorkingDirectory))
            {
                return;
            }

            if (LocalRepositoryExists)
            {
                throw new Exception($@"The path ""{WorkingDirectory}"" is not a valid git working directory.");
            }

            throw new Exception($@"The path ""{WorkingDirectory}"" does not contains a valid local git repository. The remote repository should be cloned first.");
        }

        private IList<TreeEntry> GetEntries(TreeEntryTargetType entryType, string branchName, string path, GetTreeEntriesOptions options)
        {
            using (var repository = new LibGit2Sharp.Repository(workingDirectory))
            {
                var branch = repository.Branches[branchName];
                if (branch == null)
                {
                    throw new Exception($@"Branch ""{branchName}"" not found.");
                }

                // Default options are used when none are given, so the loops below never read
                // options from null.
                options = options ?? new GetTreeEntriesOptions();

                Tree tree;
                if (string.IsNullOrEmpty(path))
                {
                    tree = branch.Tip.Tree;
                }
                else
                {
                    var entry = branch.Tip[path];
                    if (entry == null)
                    {
                        throw new Exception($@"Path ""{path}"" not found in the ""{branchName}"" branch.");
                    }

                    tree = entry.Target as Tree;
                    if (tree == null)
                    {
                        throw new Exception($@"Path ""{path}"" is not a folder in the ""{branchName}"" branch of the repository.");
                    }
                }

                var result = new List<TreeEntry>();
                AddTreeEntries(result, tree, entryType, options);
                // Returned read-only so callers cannot change the collected list.
                return result.AsReadOnly();
            }
        }

        /// <summary>
        /// Adds the entries in the tree to a list of entries.
        /// </summary>
        /// <param name="entries">The list to which the entries are to be added.</param>
        /// <param name="tree">The tree from which to get the entries.</param>
        /// <param name="entryTypes">Whether to include only blobs (files) or trees (folders).</param>
        /// <param name="options">The options which specifies how the method gets the files.</param>
        private static void AddTreeEntries(ICollection<TreeEntry> entries, Tree tree, TreeEntryTargetType entryTypes, GetTreeEntriesOptions options)
        {
            if (tree == null)
            {
                throw new ArgumentNullException(nameof(tree));
            }

            // Only files or folders can be asked for; any other target type is rejected before the
            // walk starts.
            if (entryTypes != TreeEntryTargetType.Blob && entryTypes != TreeEntryTargetType.Tree)
            {
                throw new ArgumentException($"{entryTypes} entry type is not supported.");
            }

            foreach (var entry in tree)
            {
                switch (entry.TargetType)
                {
                    case TreeEntryTargetType.Blob:
                        if (entryTypes == TreeEntryTargetType.Blob)
                        {
                            entries.Add(new TreeEntry
                                        {
                                            Name = entry.Name,
                                            Path = entry.Path,
                                            Hash = options.GetDetails ? entry.Target.Sha : null,
                                            Size = options.GetDetails ? ((Blob)entry.Target).Size : 0
                                        });
                        }

                        break;
                    case TreeEntryTargetType.Tree:
                        if (entryTypes == TreeEntryTargetType.Tree)
                        {
                            entries.Add(new TreeEntry
                                        {
                                            Name = entry.Name,
                                            Path = entry.Path,
                                            Hash = options.GetDetails ? entry.Target.Sha : null,
                                            Size = 0
                                        });
                        }

                        // Recursion walks every folder even when only files are collected, so a
                        // recursive file list includes files in all nested folders.
                        if (options.Recursive)
                        {
                            AddTreeEntries(entries, entry.Target as Tree, entryTypes, options);
                        }

                        break;
                    default:
                        // Any other entry kind, such as a submodule link, stops the listing with
                        // an exception.
                        throw new Exception($"{entry.TargetType} entry type is not handled.");
                }
            }
        }

        /// <summary>
        /// Converts a reference name to the branch short name.
        /// </summary>
        /// <param name="canonicalName">The canonical name of the reference.</param>
        /// <returns>The canonical name without the refs/head leading part or the input argument if it is not a local branch canonical name.</returns>
        /// <exception cref="ArgumentNullException">canonicalName is null.</exception>
        private static string GetLocalBranchFriendlyName(string canonicalName)
        {
            if (canonicalName == null)
            {
                throw new ArgumentNullException(nameof(canonicalName));
            }

            if (!canonicalName.StartsWith(LocalBranchRefPrefix, StringComparison.InvariantCulture))
            {
                return canonicalName;
            }

            return canonicalName.Substring(LocalBranchRefPrefix.Length);
        }

        private static bool IsFile(string path)
        {
            return System.IO.File.Exists(path);
        }

        private static bool IsFolder(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        private static bool IsEmptyFolder(string path)
        {
            if (!System.IO.Directory.Exists(path))
            {
                return false;
            }

            return !System.IO.Directory.EnumerateFileSystemEntries(path).Any();
        }

        private static void CheckCloneFolder(string workingDirectory)
        {
            if (IsFile(workingDirectory))
            {
                throw new Exception($@"The path ""{workingDirectory}"" is a file.");
            }

            if (IsFolder(workingDirectory))
            {
                if (!IsEmptyFolder(workingDirectory))
                {
                    throw new Exception($@"The path ""{workingDirectory}"" is a non-empty folder.");
                }
            }
            else if (!IsFolder(System.IO.Path.GetDirectoryName(workingDirectory)))
            {
                throw new Exception($@"The parent folder of the ""{workingDirectory}"" path is not an existing folder.");
            }
        }

        /// <summary>
        /// Creates a branch from a branch from the LibGit2Sharp library.
        /// </summary>
        /// <param name="branch">The branch model provided by the LibGit2Sharp library.</param>
        /// <returns>The branch model of this library.</returns>
        private static Branch CreateBranchFromLibGit2SharpBranch(LibGit2Sharp.Branch branch)
        {
            return new Branch
                   {
                       FriendlyName = branch.FriendlyName,
                       CanonicalName = branch.CanonicalName,
                       RemoteName = branch.RemoteName,
                       UpstreamBranchCanonicalName = branch.UpstreamBranchCanonicalName,
                       IsCurrentRepositoryHead = branch.IsCurrentRepositoryHead,
                       IsRemote = branch.IsRemote,
                       IsTracking = branch.IsTracking
                   };
        }

        /// <summary>
        /// Creates a local branch from the tracked remote branch in the local working directory.
        /// If a local branch with the same name already exists and it is not the current head, it is replaced with the remote tracked branch.
        /// </summary>
        /// <param name="localBranchName">The local name of the remote branch.</param>
        /// <param name="repo">The repository.</param>
        /// <returns>The local branch.</returns>
        /// <exception cref="Exception">The remote branch does not exist.</exception>
        /// <exception cref="ArgumentException">The tracked branch is not a remote branch.</exception>
        private static Branch EnsureLocalBranch(IRepository repo, string localBranchName)
        {
            var remoteBranchName = GetRemoteBranchName(localBranchName);
            var trackedBranch = repo.Branches[remoteBranchName];
            if (trackedBranch == null)
            {
                throw new Exception($@"Remote branch ""{remoteBranchName}"" not found.");
            }

            // A local branch literally named with the "origin/" prefix would also be found by
            // name, so the remote flag is checked as well.
            if(!trackedBranch.IsRemote)
            {
                throw new ArgumentException($@"The ""{remoteBranchName}"" is not a remote branch.");
            }

            var localBranch = repo.Branches[localBranchName];
            if (localBranch != null && !localBranch.IsRemote)
            {
                // The checked-out branch is kept as it is, since the current head cannot be
                // deleted; only its tracking settings are updated below.
                if (!localBranch.IsCurrentRepositoryHead)
                {
                    // A local branch that is not current is thrown away and recreated at the
                    // remote tip, so any local commits on it that were not pushed are lost.
                    repo.Branches.Remove(localBranch);
                    localBranch = repo.CreateBranch(localBranchName, trackedBranch.Tip);
                }
            }
            else
            {
                localBranch = repo.CreateBranch(localBranchName, trackedBranch.Tip);
            }

            // Sets the upstream so Push can find the remote branch name to push to.
            localBranch = repo.Branches.Update(localBranch, b => b.TrackedBranch = trackedBranch.CanonicalName, b => b.Remote = trackedBranch.RemoteName);
            return CreateBranchFromLibGit2SharpBranch(localBranch);
        }

        private bool ProgressHandler(string progress)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // Server messages often end with line breaks, which are trimmed; 0 of 0 means there is
            // no step count.
            OnProgress(new ProgressEventArgs(progress.TrimEnd(), 0, 0));
            return true;
        }

        private void CheckoutProgressHandler(
            string path,
            int completedSteps,
            int totalSteps)
        {
            OnProgress(new ProgressEventArgs("Processing file " + path, completedSteps, totalSteps));
        }

        private bool TransferProgressHandler(TransferProgress transferProgress)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // Only the first received object carries a status message; later updates report counts
            // alone, to avoid a flood of text.
            if (transferProgress.ReceivedObjects == 1)
            {
                OnProgress(new ProgressEventArgs($"Transferring {transferProgress.TotalObjects} objects started.", transferProgress.ReceivedObjects, transferProgress.TotalObjects));
            }
            else
            {
                OnProgress(new ProgressEventArgs(null, transferProgress.ReceivedObjects, transferProgress.TotalObjects));
            }

            return true;
        }

        private bool UpdateTipsHandler(string referenceName, ObjectId oldObjectId, ObjectId newObjectId)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            OnProgress(new ProgressEventArgs("Updating object " + referenceName, 0, 0));
            return true;
        }
    }
}
