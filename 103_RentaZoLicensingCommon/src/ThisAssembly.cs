/// <summary>
/// Build metadata constants generated from the Git state at build time; every value is a
/// compile-time string, so numeric parts such as the version fields need parsing before arithmetic.
/// </summary>
class ThisAssembly
{
    /// <summary>
    /// Provides access to Git-related build attributes.
    /// </summary>
    public static class Git
    {
        public const string RepositoryUrl = @"https://git.example/dev-team/RentaZo.Main.git";
        public const string Branch = @"HEAD";
        public const string Commit = @"e3804a44165";
        public const string Sha = @"e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = @"2026-11-20T14:07:29Z";
        /// <summary>
        /// Commit count since the tag, as a string; "0" here means the build sits exactly on the
        /// tag.
        /// </summary>
        public const string Commits = @"0";
        public const string Tag = @"12.7.22";
        public const string BaseTag = @"12.7.22";

        /// <summary>
        /// Provides access to Git-related build attributes that describe the base version off which the assembly version is defined.
        /// </summary>
        public static class BaseVersion
        {
            public const string Major = @"12";
            public const string Minor = @"7";
            public const string Patch = @"22";
        }

        /// <summary>
        /// Provides access to SemVer-related build attributes.
        /// </summary>
        public static class SemVer
        {
            public const string Major = @"12";
            public const string Minor = @"7";
            public const string Patch = @"22";
            /// <summary>
            /// An empty label marks a release build with no pre-release suffix, so DashLabel is
            /// empty as well.
            /// </summary>
            public const string Label = @"";
            public const string DashLabel = @"";
            public const string Source = @"Tag";
        }
    }
}
