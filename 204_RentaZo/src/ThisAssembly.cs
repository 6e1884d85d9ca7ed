/// <summary>
/// Metadata about the module
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// Git repository metadata
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// URL for the remote repository
        /// </summary>
        public const string RepositoryUrl = "https://repo.example/dev-team/Main.git";

        /// <summary>
        /// Name of the checked out branch
        /// </summary>
        public const string Branch = "HEAD";

        /// <summary>
        /// SHA-1 hash of the last commit
        /// </summary>
        public const string Commit = "e3804a44165";

        /// <summary>
        /// Entire SHA-1 hash of the last commit
        /// </summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>
        /// Date of the last commit, formatted as UTC ISO 8601
        /// </summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";

        /// <summary>
        /// The number of commits since the last release
        /// </summary>
        public const string Commits = "0";

        /// <summary>
        /// The name of the most recent Git tag
        /// </summary>
        public const string Tag = "12.7.22";

        /// <summary>
        /// The base version from the most recent Git tag. This is useful if the build process adds
        /// additional data to the `Tag` property, which would be dropped in this member.
        /// </summary>
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// Version numbers from the base tag
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// The major version from the base tag
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// The minor version from the base tag
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// The patch version from the base tag
            /// </summary>
            public const string Patch = "22";
        }

        /// <summary>
        /// Semantic versioning metadata for the version
        /// </summary>
        public static class SemVer
        {
            /// <summary>
            /// The major version from the semantic version in the Git tag
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// The minor version from the semantic version in the Git tag
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// The patch version from the semantic version in the Git tag
            /// </summary>
            public const string Patch = "22";

            /// <summary>
            /// The prerelease label, if one was included in the Git tag
            /// </summary>
            public const string Label = "";

            /// <summary>
            /// The hyphen-prepended version of the label, if one was included in the Git tag
            /// </summary>
            public const string DashLabel = "";

            /// <summary>
            /// Indicates the version source, such as `Git` or `Member`
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
