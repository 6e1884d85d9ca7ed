#pragma warning disable
internal class ThisAssembly
{
    /// <summary>
    /// Provides access to the Git status on which the build is based.
    /// </summary>
    public static class Git
    {
        public const string RepositoryUrl = "https://git.example/RentaZo/RentaZo.Main.git";
        public const string Branch = "HEAD";
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        public static class BaseVersion
        {
            /// <summary>
            /// Version parts are strings, so parse them before comparing; ordinal string comparison
            /// would put "12" before "7".
            /// </summary>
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
