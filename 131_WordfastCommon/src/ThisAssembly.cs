/*
 * Exposes build provenance as compile-time string constants: Git holds repository, branch, commit
 * and tag details, while its nested BaseVersion and SemVer split the version into parts.
 */
using System.Diagnostics.CodeAnalysis;

class ThisAssembly {

    /// <summary>
    /// Keeps these constant-only classes out of code coverage reports.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class Git {

#pragma warning disable format
        /// <summary>
        /// Formatting diagnostics are suppressed so the hand-aligned assignments stay as written.
        /// </summary>
        public const string RepositoryUrl = "https://repo.example/product-development/Main.git";
        public const string Branch        = "HEAD";
        public const string Commit        = "e3804a44165";
        public const string Sha           = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate    = "2026-11-20T14:07:29Z";
        public const string Commits       = "0";
        public const string Tag           = "12.7.22";
        public const string BaseTag       = "12.7.22";

public static class BaseVersion {
        /// <summary>
        /// Version parts are strings, so numeric comparison needs parsing first.
        /// </summary>
        public const string Major = "12";
        public const string Minor = "7";
        public const string Patch = "22";
}

        public static class SemVer {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
}
#pragma warning restore format
    }
}
