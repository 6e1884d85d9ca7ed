#pragma warning disable 1591

internal partial class ThisAssembly
{
    public static partial class Git
    {
        public const string RepositoryUrl = "https://git.example/dev/Main.git";
        public const string Branch = "HEAD";
        /// <summary>
        /// Commit holds the first eleven characters of Sha, so the two must always change together.
        /// </summary>
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        public static partial class BaseVersion
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        public static partial class SemVer
        {
            public const string Major = "12";
            /// <summary>
            /// The major, minor and patch values repeat the tag, so a change to one must be matched
            /// in the other.
            /// </summary>
            public const string Minor = "7";
            public const string Patch = "22";
            public const string Label = "";
            /// <summary>
            /// Label is empty here, so DashLabel is empty as well; a non-empty label would need a
            /// leading dash.
            /// </summary>
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
