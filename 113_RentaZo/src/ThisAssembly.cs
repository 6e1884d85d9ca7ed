#pragma warning disable

/// <summary>Provides compile-time information about the current compilation/assembly.</summary>
class ThisAssembly
{
    /// <summary>Provides commit/version information that is embedded at build-time.</summary>
    public static class Git
    {
        /// <summary>Gets the full URL of the repository origin.</summary>
        public const string RepositoryUrl = "https://git.example/product-dev/Main.git";

        /// <summary>Gets the name of the current branch.</summary>
        public const string Branch = "HEAD";

        /// <summary>Gets the short commit SHA.</summary>
        public const string Commit = "e3804a44165";

        /// <summary>Gets the current commit SHA.</summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>Gets the commit date.</summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";

        /// <summary>Gets the number of commits since the last tag.</summary>
        public const string Commits = "0";

        /// <summary>Gets the original full Tag.</summary>
        public const string Tag = "12.7.22";

        /// <summary>Gets the original full BaseTag.</summary>
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// These values restate the numeric parts of Tag as separate constants, so a change to one
        /// must be matched in the other.
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>Gets the `Major` version.</summary>
            public const string Major = "12";
            /// <summary>Gets the `Minor` version.</summary>
            public const string Minor = "7";
            /// <summary>Gets the `Patch` version.</summary>
            public const string Patch = "22";
        }

        /// <summary>Gets the SemVer-2-compliant version for the assembly informational version.</summary>
        public static class SemVer
        {
            /// <summary>Gets the `Major` version per SemVer.</summary>
            public const string Major = "12";
            /// <summary>Gets the `Minor` version per SemVer.</summary>
            public const string Minor = "7";
            /// <summary>Gets the `Patch` version per SemVer.</summary>
            public const string Patch = "22";
            /// <summary>Gets the semantic version label per SemVer.</summary>
            public const string Label = "";
            /// <summary>Gets the semantic version with dash-prefix label per SemVer.</summary>
            public const string DashLabel = "";
            /// <summary>Gets the name of the source for the SemVer version.</summary>
            public const string Source = "Tag";
        }
    }
}
