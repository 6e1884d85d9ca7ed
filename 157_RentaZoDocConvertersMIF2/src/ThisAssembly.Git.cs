class ThisAssembly
{
    /// <summary>
    /// Provides access to the source control information for this build.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// Source control details fixed at build time and exposed as constants.
        /// </summary>
        public const string RepositoryUrl = "https://git.example/product-development/main.git";
        public const string Branch = "HEAD";
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        /// <summary>
        /// The count of commits since the tag, stored as text; with zero commits the SemVer values
        /// equal the base tag.
        /// </summary>
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// The base version information of the Git tag.
        /// </summary>
        /// <example>
        /// 1.2.3-preview-0030
        /// </example>
        public static class BaseVersion
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        /// <summary>
        /// The SemVer information of the built version, based on
        /// the base version information and the additional commits 
        /// on top of it.
        /// </summary>
        public static class SemVer
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            /// <summary>
            /// Empty label and dash label mean the version has no prerelease suffix.
            /// </summary>
            public const string Label = "";
            public const string DashLabel = "";
            /// <summary>
            /// Shows that the SemVer values were taken from the tag.
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
