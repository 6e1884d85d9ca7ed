class ThisAssembly
{
    public ThisAssembly()
    {
    }

    public static class Git
    {
        /// <summary>
        /// Git repository url.
        /// </summary>
        public const string RepositoryUrl = "https://git.example/dev/Main.git";

        /// <summary>
        /// Git branch name that produced this build.
        /// </summary>
        public const string Branch = "HEAD";

        /// <summary>
        /// Git SHA that produced this build.
        /// </summary>
        public const string Commit = "e3804a44165";

        /// <summary>
        /// Full git SHA that produced this build.
        /// </summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

        /// <summary>
        /// Date of the commit that produced this build.
        /// </summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";

        /// <summary>
        /// Number of commits from the base tag.
        /// </summary>
        public const string Commits = "0";

        /// <summary>
        /// Git tag that serves as the base of the build version.
        /// </summary>
        public const string Tag = "12.7.22";

        /// <summary>
        /// Git tag that serves as the base of the build version.
        /// </summary>
        public const string BaseTag = "12.7.22";

        /// <summary>
        /// The base version is split into strings, not ints, so each part stays a compile-time
        /// constant usable in attributes.
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// Major version (<see cref="System.Version.Major"/>).
            /// </summary>
            public const string Major = "12";

            /// <summary>
            /// Minor version (<see cref="System.Version.Minor"/>).
            /// </summary>
            public const string Minor = "7";

            /// <summary>
            /// Patch version.
            /// </summary>
            public const string Patch = "22";
        }

		public static class SemVer
		{
			/// <summary>
			/// Full semantic version of the app/sdk/package.
			/// </summary>
			public const string Major = "12";
			/// <summary>
			/// Minor and Patch, like Major, hold the parts of the base tag; Label and DashLabel are
			/// empty for a build made exactly on a tag.
			/// </summary>
			public const string Minor = "7";
			public const string Patch = "22";
			public const string Label = "";
            public const string DashLabel = "";
            /// <summary>
            /// Source names where the version parts were taken from; here it is the git tag.
            /// </summary>
            public const string Source = "Tag";
		}
    }
}
