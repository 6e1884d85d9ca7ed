/// <summary>
/// Every value is a const string, so referencing assemblies compile the literal in and must be
/// rebuilt to see new values.
/// </summary>
internal class ThisAssembly {
    /// <summary>
    /// Provides access to the Git-related build information.
    /// </summary>
    public static class Git {
        /// <summary>Commit revision</summary>
        public const string Commit = "e3804a44165";
        /// <summary>Full commit revision</summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        /// <summary>Commit date</summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";
        /// <summary>Repository URL</summary>
        public const string RepositoryUrl = "https://git.example/dev-team/product-main.git";
        /// <summary>Current branch</summary>
        public const string Branch = "HEAD";
        /// <summary>Tag of the current commit, if any. Empty otherwise.</summary>
        public const string Tag = "12.7.22";
        /// <summary>Base tag from which version is calculated</summary>
        public const string BaseTag = "12.7.22";
        /// <summary>Number of commits since current base tag.</summary>
        public const string Commits = "0";

        /// <summary>
        /// Base version information provided by Git. See https://github.com/GitTools/GitVersion#gitversion-variables.
        /// </summary>
        public static class BaseVersion {
            /// <summary>Generated from Git tag '12.7.22'</summary>
            public const string Major = "12";
            /// <summary>Generated from Git tag '12.7.22'</summary>
            public const string Minor = "7";
            /// <summary>Generated from Git tag '12.7.22'</summary>
            public const string Patch = "22";
        }

        /// <summary>
        /// SemVer version information provided by Git. See https://github.com/GitTools/GitVersion#gitversion-variables.
        /// </summary>
        public static class SemVer {
            /// <summary>Generated from Git tag '12.7.22'</summary>
            public const string Major = "12";
            /// <summary>Generated from Git tag '12.7.22'</summary>
            public const string Minor = "7";
            /// <summary>Generated from Git tag '12.7.22'</summary>
            public const string Patch = "22";
            /// <summary>
            /// Empty because the tag carries no pre-release suffix; a tagged release yields no
            /// label.
            /// </summary>
            public const string Label = "";
            /// <summary>
            /// Holds the label with a leading dash, or empty with no label, so it can be appended
            /// to Major.Minor.Patch directly.
            /// </summary>
            public const string DashLabel = "";
            /// <summary>
            /// Records that the version came from a tag on this commit, which is why Commits is
            /// zero and Tag matches BaseTag.
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
