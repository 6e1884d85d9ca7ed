/// <summary>
/// Build metadata held as compile-time constants; every value is a string, so version parts must be
/// parsed before any numeric comparison.
/// </summary>
internal class ThisAssembly
{
    /// <summary>Specifies the Git-related information.</summary>
    public static class Git
    {
        /// <summary>Specifies the URL of the repository.</summary>
        public const string RepositoryUrl = @"https://repo.example/product/main.git";
        /// <summary>Specifies the currently checked out branch.</summary>
        public const string Branch = @"HEAD";
        /// <summary>Specifies the currently checked out commit.</summary>
        public const string Commit = @"e3804a44165";
        /// <summary>Specifies the SHA of the currently checked out commit.</summary>
        public const string Sha = @"e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        /// <summary>Specifies the commit date of the currently checked out commit.</summary>
        public const string CommitDate = @"2026-11-20T14:07:29Z";
        /// <summary>Specifies the number of commits since last tag.</summary>
        public const string Commits = @"0";
        /// <summary>Specifies the currently checked out tag, if any.</summary>
        public const string Tag = @"12.7.22";
        /// <summary>Specifies the last tag in the commit history. Might be the same as <see cref="Tag"/> when on a tagged commit.</summary>
        public const string BaseTag = @"12.7.22";

        /// <summary>Specifies the last version, based on the tag in the commit history.</summary>
        public static class BaseVersion
        {
            /// <summary>Specifies the major version component.</summary>
            public const string Major = @"12";
            /// <summary>Specifies the minor version component.</summary>
            public const string Minor = @"7";
            /// <summary>Specifies the patch version component.</summary>
            public const string Patch = @"22";
        }

        /// <summary>Specifies the SemVer information of the current commit, based on version in the csproj and the head commit SHA.</summary>
        public static class SemVer
        {
            /// <summary>Specifies the major version component.</summary>
            public const string Major = @"12";
            /// <summary>Specifies the minor version component.</summary>
            public const string Minor = @"7";
            /// <summary>Specifies the patch version component.</summary>
            public const string Patch = @"22";
            /// <summary>Specifies the label version component.</summary>
            public const string Label = @"";
            /// <summary>Specifies the dash + label version component, if present.</summary>
            public const string DashLabel = @"";
            /// <summary>Specifies the source of the version.</summary>
            public const string Source = @"Tag";
        }
    }
}
