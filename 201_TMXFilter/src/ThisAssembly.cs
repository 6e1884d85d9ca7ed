/// <summary>
/// Build metadata exposed as string constants, including the numeric parts such as Commits and the
/// version fields, so callers must parse them before comparing numerically. Because they are const,
/// any assembly referencing them copies the values at its own compile time and keeps the old values
/// until rebuilt. An empty Label and DashLabel mean the version has no pre-release part.
/// </summary>
internal class ThisAssembly {
    /// <summary>
    /// Every member is static, so an instance carries no state; this constructor only allows the
    /// type to be created.
    /// </summary>
    public ThisAssembly() {
    }
    
    /// <summary>Git repository and commit information.</summary>
    public static class Git {
        
        /// <summary>URL to Git repository.</summary>
        public const string RepositoryUrl = "https://git.example/sample-team/sample-repo.git";
        
        /// <summary>Git branch.</summary>
        public const string Branch = "HEAD";
        
        /// <summary>Git short hash of last commit.</summary>
        public const string Commit = "e3804a44165";
        
        /// <summary>Git full hash of last commit.</summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        
        /// <summary>Git commit date in ISO8601 format.</summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";
        
        /// <summary>Number of commits since last version tag.</summary>
        public const string Commits = "0";
        
        /// <summary>Git tag.</summary>
        public const string Tag = "12.7.22";
        
        /// <summary>Git base tag, sans any -revision.</summary>
        public const string BaseTag = "12.7.22";
        
        /// <summary>Exact tag version information, if HEAD is at a version tag.</summary>
        /// <remarks>Tags found without a version prefix will not be considered.</remarks>
        public static class BaseVersion {
            
            /// <summary>Gets major version.</summary>
            public const string Major = "12";
            
            /// <summary>Gets minor version.</summary>
            public const string Minor = "7";
            
            /// <summary>Gets patch version.</summary>
            public const string Patch = "22";
        }
        
        /// <summary>Semantic SemVer 2.0 version information.</summary>
        public static class SemVer {
            
            /// <summary>Gets the major version.</summary>
            public const string Major = "12";
            
            /// <summary>Gets the minor version.</summary>
            public const string Minor = "7";
            
            /// <summary>Gets the patch version.</summary>
            public const string Patch = "22";
            
            /// <summary>Gets the pre-release label version, without the + or - prefix.</summary>
            public const string Label = "";

            /// <summary>Gets the pre-release label version, with optional dash prefix, if any.</summary>
            public const string DashLabel = "";

            /// <summary>Gets the provider used to determine version information.</summary>
            public const string Source = "Tag";
        }
    }
}
