/// <summary>
/// Constants here are fixed when the assembly is built, so they describe the source it was built
/// from rather than anything read at run time.
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// Provides access to source control information for the assembly.
    /// </summary>
    public static class Git
    {
        /// <summary>The source git repository url.</summary>
        public const string RepositoryUrl = "https://git.example/team/product.git";

        /// <summary>The source git branch.</summary>
        public const string Branch = "HEAD";

        /// <summary>The source git commit.</summary>
        public const string Commit = "e3804a44165";

        /// <summary>The source git sha.</summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>The source git commit date.</summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";

        /// <summary>The number of commits since the last tag, reachable from the current HEAD.</summary>
        public const string Commits = "0";

        /// <summary>The current git tag.</summary>
        public const string Tag = "12.7.22";

        /// <summary>The base git tag.</summary>
        public const string BaseTag = "12.7.22";

        /// <summary>X.Y.Z component of the version found from git tag.</summary>
        public static class BaseVersion
        {
            /// <summary>
            /// BaseVersion holds the X.Y.Z numbers taken from the base tag, as strings and not
            /// integers.
            /// </summary>
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        /// <summary>SemVer2 version per <see href="https://semver.org/#spec-item-11"/>.</summary>
        public static class SemVer
        {
            /// <summary>The Major component.</summary>
            public const string Major = "12";

            /// <summary>The Minor component.</summary>
            public const string Minor = "7";

            /// <summary>The Patch component.</summary>
            public const string Patch = "22";

            /// <summary>The optional pre-release label.</summary>
            public const string Label = "";

            /// <summary>The optional pre-release label prefixed by a dash.</summary>
            public const string DashLabel = "";

            /// <summary>The type of SemVer string: Tag, Release, or Patch.</summary>
            public const string Source = "Tag";
        }
    }
}
