/// <summary>
/// All members are compile-time string constants, so referencing assemblies embed the values at
/// their own build; changing them here does not update callers until those are rebuilt.
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// This class provides compile-time access to Git-related information for source control,
    /// continuous integration and continuous deployment scenarios.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// The source control repository URL.
        /// </summary>
        public const string RepositoryUrl = "https://repo.example/product/main.git";

        /// <summary>
        /// The currently checked-out branch name.
        /// </summary>
        public const string Branch = "HEAD";

        /// <summary>
        /// The HEAD commit ID of the repository.
        /// </summary>
        public const string Commit = "e3804a44165";

        /// <summary>
        /// The HEAD full SHA-1 of the repository.
        /// </summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>
        /// The HEAD commit date of the repository.
        /// </summary>
        public const string CommitDate = @"2026-11-20T14:07:29Z";

        /// <summary>
        /// Gets the number of commits since the last version (tag).
        /// </summary>
        public const string Commits = "0";

        /// <summary>
        /// Gets the current tag, which could be empty if no tag is checked-out.
        /// </summary>
        public const string Tag = "12.7.22";

        /// <summary>
        /// Gets the base tag name (may not be exactly the tag at HEAD).
        /// </summary>
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// This class provides compile-time access to Git-related information
        /// of the base version tag (since it might not even be HEAD).
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// The major version number parsed from the base tag.
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// The minor version number parsed from the base tag.
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// The patch version number parsed from the base tag.
            /// </summary>
            public const string Patch = "22";
        }

        /// <summary>
        /// This class provides compile-time access to the SemVer version parsed
        /// from the last version (tag) plus any distance from the base tag.
        /// </summary>
        public static class SemVer
        {
            /// <summary>
            /// The major version number component of the SemVer string
            /// parsed from the last version (tag).
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// The minor version number component of the SemVer string
            /// parsed from the last version (tag).
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// The patch version number component of the SemVer string
            /// parsed from the last version (tag).
            /// </summary>
            public const string Patch = "22";

            /// <summary>
            /// The label part of the SemVer string parsed from
            /// the last version (tag). Could be empty.
            /// </summary>
            public const string Label = "";

            /// <summary>
            /// The dash-prefixed version of the label if it's not empty, or just an empty string.
            /// </summary>
            public const string DashLabel = "";

            /// <summary>
            /// The source of the SemVer (Tag, Distance or Default).
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
