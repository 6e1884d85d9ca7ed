internal partial class ThisAssembly
{
    public static partial class Git
    {
        public const string RepositoryUrl = "https://git.example/product-dev/Product.Main.git";
        public const string Branch = "HEAD";
        /// <summary>
        /// Commit is the first eleven characters of Sha; both are const, so any assembly
        /// referencing them copies the text in at compile time.
        /// </summary>
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        /// <summary>
        /// Commits is stored as text like every value here, so numeric use needs parsing first.
        /// </summary>
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        public static partial class BaseVersion
        {
            /// <summary>
            /// These three parts repeat the dot-separated pieces of BaseTag, each as a string.
            /// </summary>
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        public static partial class SemVer
        {
            /// <summary>
            /// SemVer matches BaseVersion field by field here, consistent with Source naming the
            /// tag.
            /// </summary>
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
