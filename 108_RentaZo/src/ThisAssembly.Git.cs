/// <summary>
/// Constants describing the source-control state the assembly was built from: repository, branch,
/// commit hashes, tag and the version parts split out. Every value is a string, counts and version
/// numbers included, so callers must parse them to use them as numbers.
/// </summary>
internal class ThisAssembly
{
    public static class Git
    {
        public const string RepositoryUrl = "https://git.example/dev/Main.git";
        public const string Branch = "HEAD";
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// BaseVersion and SemVer repeat the same major, minor and patch parts as separate
        /// constants.
        /// </summary>
        public static class BaseVersion
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        public static class SemVer
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            /// <summary>
            /// Both the label and its dash-prefixed form are empty strings here.
            /// </summary>
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
