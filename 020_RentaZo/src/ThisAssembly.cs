using System.Linq;

/// <summary>
/// Gets assembly information.
/// This is a handy summary of git information and version for your assembly output.
/// </summary>
class ThisAssembly
{
    /// <summary>
    /// Git source code control information.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// The URL of the repository.
        /// </summary>
        public const string RepositoryUrl = "https://git.example/product-dev/main.git";
        
        /// <summary>
        /// The branch name.
        /// </summary>
        public const string Branch = "HEAD";
        
        /// <summary>
        /// The abbreviated commit hash (short SHA-1 hash; typically 9 digits, but depends on number of commits in the source code).
        /// </summary>
        public const string Commit = "e3804a44165";
        
        /// <summary>
        /// The full hash of the commit.
        /// </summary>            
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>
        /// The commit date from git.
        /// </summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";

        /// <summary>
        /// The total numbers of commits on the branch.
        /// </summary>
        public const string Commits = "0";
        
        /// <summary>
        /// Nearest tag on the current branch.
        /// </summary>
        public const string Tag = "12.7.22";

        /// <summary>
        /// Nearest version number (denoted by a tag).
        /// </summary>
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// Instructions from the git commit message.
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// Denotes that this commit is a major change.
            /// </summary>
            public const string Major = "12";
            
            /// <summary>
            /// Denotes that this commit is a minor change.
            /// </summary>                
            public const string Minor = "7";
            
            /// <summary>
            /// Denotes that this commit is a patch or fixes an existent issue.
            /// </summary>                
            public const string Patch = "22";
        }

        /// <summary>
        /// Overriding semantic version settings from the last git commit message.
        /// </summary>
        public static class SemVer
        {
            /// <summary>
            /// The major version number.
            /// </summary>
            public const string Major = "12";
            /// <summary>
            /// The minor version number.
            /// </summary>
            public const string Minor = "7";
            /// <summary>
            /// The patch version number.
            /// </summary>
            public const string Patch = "22";
            /// <summary>
            /// The label for the version number.
            /// </summary>
            public const string Label = "";
            /// <summary>
            /// The label including a hyphen prefix (if set).
            /// </summary>
            public const string DashLabel = "";
            /// <summary>
            /// Where the version number came from.
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
