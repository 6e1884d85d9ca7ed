using System.Diagnostics.CodeAnalysis;

/// <summary>
/// All members are constants, so values are fixed into callers at compile time and a rebuild is
/// needed for them to change. Commits and the version parts are strings, so numeric use needs
/// parsing; Commits is "0" when the commit sits exactly on Tag.
/// </summary>
class ThisAssembly
{
    /// <summary>
    /// Provides compile-time access to properties of the current 
    /// Git commit in source control, if any.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// The remote repository URL, if any.
        /// </summary>
        public const string RepositoryUrl = @"https://git.example/team/product.git";
        /// <summary>
        /// The branch name, if any.
        /// </summary>
        public const string Branch = @"HEAD";
        /// <summary>
        /// The simple commit name, if available.
        /// </summary>
        public const string Commit = @"e3804a44165";
        /// <summary>
        /// The full commit sha.
        /// </summary>
        public const string Sha = @"e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        /// <summary>
        /// The commit date, if available.
        /// </summary>
        public const string CommitDate = @"2026-11-20T14:07:29Z";
        /// <summary>
        /// The number of commits since the last tag, if any.
        /// </summary>
        public const string Commits = @"0";
        /// <summary>
        /// The last tag of the commit, if any.
        /// </summary>
        public const string Tag = @"12.7.22";
        /// <summary>
        /// The base tag, a specific tag in this commit's first-parent history that matches
        /// a "release"-like pattern.
        /// </summary>
        public const string BaseTag = @"12.7.22";

        /// <summary>
        /// Base version git information.
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// The major component of the version.
            /// </summary>
            public const string Major = @"12";
            /// <summary>
            /// The minor component of the version.
            /// </summary>
            public const string Minor = @"7";
            /// <summary>
            /// The patch component of the version number.
            /// </summary>
            public const string Patch = @"22";
        }

        /// <summary>
        /// SemVer git information.
        /// </summary>
        public static class SemVer
        {
            /// <summary>
            /// The major SemVer 2.0 compatible version.
            /// </summary>
            public const string Major = "12";
            /// <summary>
            /// The minor SemVer 2.0 compatible version.
            /// </summary>
            public const string Minor = "7";
            /// <summary>
            /// The patch SemVer 2.0 compatible version.
            /// </summary>
            public const string Patch = "22";
            /// <summary>
            /// The optional SemVer 2.0 compatible label for unstable releases.
            /// </summary>
            /// <remarks>
            /// May be empty if <see cref="DashLabel"/> is.
            /// </remarks>
            public const string Label = "";
            /// <summary>
            /// The full dash SemVer 2.0 intermediate label, <c>-unstable-33</c> for example.
            /// </summary>
            /// <remarks>
            /// May be empty if <see cref="Label"/> is.
            /// </remarks>
            public const string DashLabel = "";
            /// <summary>
            /// The version source information in SemVer metadata. The string will be either
            /// 'Tag' or 'Manual' depending on the configuration that was used to set the version for this project/commit.
            /// </summary>
            public const string Source = @"Tag";
        }
    }
}
