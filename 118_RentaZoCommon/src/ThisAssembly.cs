internal class ThisAssembly
{
    /// <summary>
    /// Provides access to the Git metadata of the repository when built.
    /// </summary>
    public static class Git
    {
        public const string RepositoryUrl = "https://repo.example/dev/app.git";
        public const string Branch = "HEAD";
        /// <summary>
        /// Commit is a shortened form of the full Sha below. These are const, so any assembly that
        /// reads them gets the values copied in when it is compiled and keeps them until it is
        /// rebuilt.
        /// </summary>
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        /// <summary>
        /// This is a string, not a number. "0" goes with Tag equal to BaseTag, meaning the build
        /// sits on the tagged commit.
        /// </summary>
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// Provides access to the base version parts of the build.
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>"12"</summary>
            public const string Major = "12";
            /// <summary>"7"</summary>
            public const string Minor = "7";
            /// <summary>"22"</summary>
            public const string Patch = "22";
        }

        /// <summary>
        /// Provides access to the semantic version parts of the build.
        /// </summary>
        public static class SemVer
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            /// <summary>
            /// An empty Label means a release version, and DashLabel is then empty too, so a joined
            /// version string reads "12.7.22" with no trailing dash.
            /// </summary>
            public const string Label = "";
            public const string DashLabel = "";
            /// <summary>
            /// "Tag" means the SemVer parts above were taken from the tag, which is why they match
            /// BaseVersion.
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
