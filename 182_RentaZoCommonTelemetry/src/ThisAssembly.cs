/*
 * Records the repository build identity as string constants: base and semantic version parts, the
 * version source, the repository location, branch, commit identifiers, commit date and tags.
 * Warning 1591, for missing XML documentation on public members, is turned off for this class and
 * restored after it. Every value is a constant and none is computed at run time.
 */
#pragma warning disable 1591

internal class ThisAssembly
{
    public static class Git
    {
        public static class BaseVersion
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        /// <summary>
        /// Holds the same version parts as BaseVersion, plus the label fields and Source, which
        /// names where the version came from.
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

        public const string RepositoryUrl = "https://repo.example/dev-team/app.git";
        public const string Branch = "HEAD";
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";
    }
}

#pragma warning restore 1591
