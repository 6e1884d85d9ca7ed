/*
 * Holds build-time facts about the source repository and version as string constants, so callers
 * read them without reflection, and every value, even a numeric one, is text that must be parsed
 * before it can be compared.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace RentaZo.ClientBackup.Cli;

/// <summary>
/// These attributes mark the class so that code coverage skips it.
/// </summary>
[CompilerGenerated]
[ExcludeFromCodeCoverage]
internal class ThisAssembly
{
    /// <summary>Git repository information related to this assembly.</summary>
    public static class Git
    {
        public const string RepositoryUrl = "https://github.example/dev-team/main-repo.git";
        public const string Branch = "HEAD";
        public const string Commit = "e3804a44165";
        public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = "2026-11-20T14:07:29Z";
        public const string Commits = "0";
        public const string Tag = "12.7.22";
        public const string BaseTag = "12.7.22";

        /// <summary>Represents the base version information using the format Major[.Minor[.Build[.Revision]]].</summary>
        public static class BaseVersion
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
        }

        /// <summary>Represents information associated with the SemVer 2.0 specification.</summary>
        public static class SemVer
        {
            public const string Major = "12";
            public const string Minor = "7";
            public const string Patch = "22";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
