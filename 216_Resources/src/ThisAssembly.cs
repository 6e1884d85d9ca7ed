/// <summary>
/// Exposes repository, commit, tag and version details as string constants in nested static
/// classes, so other code reads them without any runtime lookup; since they are const, referencing
/// assemblies copy the values in at their own compile time and must be rebuilt to see changes.
/// </summary>
internal class ThisAssembly
{
    public ThisAssembly()
    {
    }

    public static class Git
    {
        public const string RepositoryUrl = "https://repo.example/team/product.git";
        public const string Branch = "HEAD";
        /// <summary>
        /// Holds the leading characters of Sha, not a separate value.
        /// </summary>
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        /// <summary>
        /// Count kept as text, so callers must parse it before comparing numerically.
        /// </summary>
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        public static class BaseVersion
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        /// <summary>
        /// Repeats the version parts next to label fields, so the two classes must be updated
        /// together.
        /// </summary>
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
