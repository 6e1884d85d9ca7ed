/// <summary>
/// Holds build information as string constants: the repository location, branch, commit
/// identifiers, commit date, commit count and tag. The version appears twice, as a base version and
/// as a semantic version, each split into major, minor and patch; the semantic version adds a
/// label, a dash-prefixed label and the source it was taken from.
/// </summary>
internal class ThisAssembly {
    public ThisAssembly() {
    }
    public static class Git {
        public const string RepositoryUrl = "https://git.example/app-development/product.git";
        public const string Branch = "HEAD";
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";
        public static class BaseVersion {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }
        public static class SemVer {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
