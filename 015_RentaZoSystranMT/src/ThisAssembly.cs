/// <summary>
/// Holds source-control and version details as nested string constants, usable wherever a
/// compile-time constant is required. Git carries repository, branch, commit, tag and base tag
/// values. BaseVersion holds the version split into major, minor and patch strings. SemVer repeats
/// that split and adds label and source strings.
/// </summary>
internal class ThisAssembly
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA2211:Non-constant fields should not be visible", Justification = "Generated code.")]
    public static class Git
    {
        public const string RepositoryUrl = "https://github.com/rentaZo-Development/RentaZo.Main.git";
        public const string Branch = "HEAD";
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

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
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
