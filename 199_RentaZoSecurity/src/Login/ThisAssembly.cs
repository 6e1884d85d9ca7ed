namespace RentaZo.Security.Login
{
    /// <summary>Provides access to the git metadata in the assembly.</summary>
    internal class ThisAssembly
    {
        /// <summary>Provides access to the git metadata in the assembly.</summary>
        public static class Git
        {
            /// <summary>Defines the URL that the current build came from.</summary>
            public const string RepositoryUrl = "https://git.example/dev/product.git";
            /// <summary>Defines the branch that the current build came from.</summary>
            public const string Branch = "HEAD";
            /// <summary>Defines the commit short SHA that the current build came from.</summary>
            public const string Commit = "e3804a44165";
            /// <summary>Defines the full commit SHA that the current build came from.</summary>
            public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
            /// <summary>Defines the ISO-encoded date of the commit that the current build came from.</summary>
            public const string CommitDate = "2026-11-20T14:07:29Z";
            /// <summary>Defines the commit height for the current build.</summary>
            public const string Commits = "0";
            /// <summary>Defines the tag for the current build.</summary>
            public const string Tag = "12.7.22";
            /// <summary>Defines the base tag for the current build.</summary>
            public const string BaseTag = "12.7.22";
            /// <summary>Defines the base versions for the current build.</summary>
            public static class BaseVersion
            {
                /// <summary>The major base version for the current build.</summary>
                public const string Major = "12";
                /// <summary>The minor base version for the current build.</summary>
                public const string Minor = "7";
                /// <summary>The patch base version for the current build.</summary>
                public const string Patch = "22";
            }
            /// <summary>Defines the semantic version for the current build.</summary>
            public static class SemVer
            {
                /// <summary>The major version from <see cref="BaseTag" />.</summary>
                public const string Major = "12";
                /// <summary>The minor version from <see cref="BaseTag" />.</summary>
                public const string Minor = "7";
                /// <summary>The patch version from <see cref="BaseTag" />.</summary>
                public const string Patch = "22";
                /// <summary>The label for the pre-release version. Empty for final (non pre-release) versions.</summary>
                public const string Label = "";
                /// <summary>The <see cref="Label" /> prefixed with a dash for easier zero-checking and string concatenation.</summary>
                public const string DashLabel = "";
                /// <summary>The source for the version.</summary>
                public const string Source = "Tag";
            }
        }
    }
}
