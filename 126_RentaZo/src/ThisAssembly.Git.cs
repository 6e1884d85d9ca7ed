/// <summary>
/// Holds build-time git metadata as string constants nested under ThisAssembly.Git. These cover the
/// branch, the short and full commit hashes, the commit count, and the current and base tags.
/// BaseVersion and SemVer split the version into major, minor and patch parts. SemVer adds label
/// fields, which are empty here, and a Source of "Tag" telling where the version came from. Because
/// the values are const, referencing code embeds them at build time.
/// </summary>
internal class ThisAssembly {
    /// <summary>
    /// Provides information about the git repository the project was built from.
    /// </summary>
    public static class Git {
        public const string RepositoryUrl = "https://git.example/team/product.git";
        public const string Branch = "HEAD";
        public const string Commit = "00841f7b3fd";
        public const string Sha = "00841f7b3fd5f60a7ac1ba0a6927a85f390d75f1";
        public const string CommitDate = "2026-10-19T18:32:58Z";
        public const string Commits = "0";
        public const string Tag = "12.6.28";
        public const string BaseTag = "12.6.28";

        public static class BaseVersion {
            public const string Major = "12";
            public const string Minor = "6";
            public const string Patch = "28";
        }

        public static class SemVer {
            public const string Major = "12";
            public const string Minor = "6";
            public const string Patch = "28";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
