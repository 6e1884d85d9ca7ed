/// <summary>
/// Build-time repository and version constants. Every value is a const string, so callers that read
/// them get copies fixed at their own compile time and must be rebuilt to see new values. Numeric
/// parts such as Commits or BaseVersion.Major are strings as well and need parsing before any
/// arithmetic or comparison.
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// Git repository information.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// The URL to the repository.
        /// </summary>
        public const string RepositoryUrl = "https://git.example/dev/Main.git";

        /// <summary>
        /// The name of the current branch. If the build server checks out a
        /// detached head, this field will contain the value "HEAD".
        /// </summary>
        public const string Branch = "HEAD";

        /// <summary>
        /// The short SHA of the checked out commit.
        /// </summary>
        public const string Commit = "e3804a44165";

        /// <summary>
        /// The complete SHA of the checked out commit.
        /// </summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>
        /// The timestamp of the checked out commit in Coordinated Universal Time (UTC).
        /// </summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";

        /// <summary>
        /// Number of commits in the repository.
        /// </summary>
        public const string Commits = "0";

        /// <summary>
        /// The tag associated with the current commit, which might deviate from <see cref="SemVer"/>.
        /// </summary>
        public const string Tag = "12.7.22";

        /// <summary>
        /// Info on the base tag. This is the tag of the most recent release build if a tag marks this release.
        /// If not, this is the highest tag if multiple tags point to the same commit.
        /// </summary>
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// The numeric (version-like) base version which is the basis for calculating <see cref="SemVer"/>.
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// The 'Major' version.
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// The 'Minor' version.
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// The 'Patch' version.
            /// </summary>
            public const string Patch = "22";
        }

        /// <summary>
        /// The components derived from the git repository state to put in a SemVer string.
        /// </summary>
        public static class SemVer
        {
            /// <summary>
            /// The 'Major' version number.
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// The 'Minor' version number.
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// The 'Patch' version number.
            /// </summary>
            public const string Patch = "22";

            /// <summary>
            /// The label part of the prerelease version. Following SemVer 2.0 rules, prerelease labels can contain only
            /// comma separated alphanumeric characters.
            /// </summary>
            public const string Label = "";

            /// <summary>
            /// The prerelease label prefixed with a dash, or empty string if <see cref="Label"/> is empty.
            /// </summary>
            public const string DashLabel = "";

            /// <summary>
            /// The source for the SemVer version.
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
