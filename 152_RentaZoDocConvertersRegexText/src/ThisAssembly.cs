/*
 * Sets the assembly title, version and source-control metadata attributes, and exposes the same
 * values as string constants in nested static classes, so code in the assembly can read build
 * information directly without querying attributes.
 */
using System.Reflection;

[assembly: System.Reflection.AssemblyConfigurationAttribute("")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("12.7.22.0")]
[assembly: System.Reflection.AssemblyInformationalVersionAttribute("https://git.example/product-dev/Product.Main.git@e3804a44165|Branch=HEAD|Tag=12.7.22|Tags=12.7.22|Dirty=False")]
[assembly: System.Reflection.AssemblyMetadataAttribute("RepositoryUrl", "https://git.example/product-dev/Product.Main.git")]
[assembly: System.Reflection.AssemblyMetadataAttribute("Branch", "HEAD")]
[assembly: System.Reflection.AssemblyMetadataAttribute("Commit", "e3804a44165")]
[assembly: System.Reflection.AssemblyMetadataAttribute("BaseTag", "12.7.22")]
[assembly: System.Reflection.AssemblyTitleAttribute("RentaZo.DocConverters.RegexText")]
[assembly: System.Reflection.AssemblyVersionAttribute("12.7.22.0")]

/// <summary>
/// https://git.example/product-dev/Product.Main.git@e3804a44165
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// Git Data for this assembly.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// https://git.example/product-dev/Product.Main.git
        /// </summary>
        public const string RepositoryUrl = "https://git.example/product-dev/Product.Main.git";
        /// <summary>
        /// HEAD
        /// </summary>
        public const string Branch = "HEAD";
        /// <summary>
        /// e3804a44165
        /// </summary>
        public const string Commit = "e3804a44165";
        /// <summary>
        /// e3804a441656f38cd50f6efae6f3dc2d4650e61e
        /// </summary>
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        /// <summary>
        /// 2026-11-20T14:07:29Z
        /// </summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";
        /// <summary>
        /// 0
        /// </summary>
        public const string Commits = "0";
        /// <summary>
        /// 12.7.22
        /// </summary>
        public const string Tag = "12.7.22";
        /// <summary>
        /// 12.7.22
        /// </summary>
        public const string BaseTag = "12.7.22";
        /// <summary>
        /// 12
        /// </summary>
        public static class BaseVersion
        {
            /// <summary>
            /// BaseVersion splits the base tag into its major, minor and patch parts as strings, so
            /// callers must parse them to compare numerically.
            /// </summary>
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        /// <summary>
        /// SemVer of this build. For example: 1.0.0-beta.1+build.1
        /// </summary>
        public static class SemVer
        {
            /// <summary>
            /// These SemVer parts hold the same major, minor and patch values as BaseVersion.
            /// </summary>
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            /// <summary>
            /// Both labels are empty, so a version built by appending DashLabel to
            /// Major.Minor.Patch carries no extra suffix.
            /// </summary>
            public const string Label = "";
            public const string DashLabel = "";
            /// <summary>
            /// Source holds "Tag", and the major, minor and patch parts above match those of the
            /// Tag constant.
            /// </summary>
            public const string Source = "Tag";
        }
    }
}
