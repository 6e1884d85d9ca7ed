/// <summary>
/// Build constants describing the source commit and version of this assembly.
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// Git State constants.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// Gets the URL to the Git repository.
        /// </summary>
        public const string RepositoryUrl = "https://code.example/dev-team/Main.git";

        /// <summary>
        /// Gets the Git branch.
        /// </summary>
        public const string Branch = "HEAD";

        /// <summary>
        /// Gets the Git SHA of the commit the current build is based on.
        /// </summary>
        public const string Commit = "e3804a44165";

        /// <summary>
        /// Gets the full Git SHA of the commit the current build is based on.
        /// </summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>
        /// Gets the Git commit date/time of the commit the current build is based on.
        /// </summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";

        /// <summary>
        /// Gets a comma separated list of tags that the commit is directly labelled with.
        /// </summary>
        public const string Tag = "12.7.22";

        /// <summary>
        /// Gets the git tag for the commit, regardless whether its the current or an ancestor.
        /// </summary>
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// Gets the number of commits since the last tag.
        /// </summary>
        public const string Commits = "0";

        /// <summary>
        /// Version constants.
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// Gets the Git commit base version major component.
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// Gets the Git commit base version minor component.
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// Gets the Git commit base version patch component.
            /// </summary>
            public const string Patch = "22";
        }

        /// <summary>
        /// SemVer constants.
        /// </summary>
        public static class SemVer
        {
            /// <summary>
            /// Gets the Git commit semantic version major component.
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// Gets the Git commit semantic version minor component.
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// Gets the Git commit semantic version patch component.
            /// </summary>
            public const string Patch = "22";

            /// <summary>
            /// Gets the Git commit semantic version label.
            /// </summary>
            public const string Label = "";

            /// <summary>
            /// Gets the Git commit semantic version label, prefixed with a dash, if not empty.
            /// </summary>
            public const string DashLabel = "";
            /// <summary>
            /// Gets the source of the semantic version.
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
