/*
 * Compile-time string constants that record the source-control state this assembly was built from.
 * They cover the repository, branch, short and full commit identifiers, and the tag, whose version
 * is split into major, minor and patch parts. Every value is a string, including numeric ones.
 */
using System;

internal class ThisAssembly
{
    public static class Git
    {
        public const String RepositoryUrl = "https://repo.example/product-development/Main.git";
        public const String Branch = "HEAD";
        public const String Commit = "e3804a44165";
        public const String Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const String CommitDate = "2026-11-20T14:07:29Z";
        public const String Commits = "0";
        public const String Tag = "12.7.22";
        public const String BaseTag = "12.7.22";
        public static class BaseVersion
        {
            public const String Major = "12";
            public const String Minor = "7";
            public const String Patch = "22";
        }
        /// <summary>
        /// Label and DashLabel are empty, so the semantic version carries no prerelease suffix.
        /// Source records that it was taken from the tag.
        /// </summary>
        public static class SemVer
        {
            public const String Major = "12";
            public const String Minor = "7";
            public const String Patch = "22";
            public const String Label = "";
            public const String DashLabel = "";
            public const String Source = "Tag";
        }
    }
}
