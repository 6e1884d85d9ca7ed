using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

// These CodeAnalysis attributes stop static analysis tools from raising incorrect warnings
#pragma warning disable
[assembly: SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:Code must not contain multiple whitespace in a row.", Justification = "Generated code.", Scope = "module")]
[assembly: SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:Field names must begin with upper-case letter", Justification = "Generated code.", Scope = "module")]

/// <summary>
/// Provides compile-time information for the ThisAssembly project.
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// Provides access to the git metadata for the project, populated at compile time by
    /// analyzing git command output.
    /// </summary>
    public static class Git
    {
        /// <summary>
        /// The commit timestamp of the last repository commit at the time of compilation.
        /// </summary>
        public const string CommitDate = "2026-11-20T14:07:29Z";
        /// <summary>
        /// The total number of commits in the git repo. Only available if IncludeAllCommitDetails 
        /// is set to true and the repository is a git clone, otherwise empty string.
        /// </summary>
        public const string Commits = "0";
        /// <summary>
        /// The hash for the last repository commit at the time of compilation.
        /// </summary>
            public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        /// <summary>
        /// The short hash for the last repository commit at the time of compilation.
        /// </summary>
        public const string Commit = "e3804a44165";
        /// <summary>
        /// The name of the current git branch, as returned by git branch --show-current.
        /// </summary>
        public const string Branch = "HEAD";
        /// <summary>
        /// The latest tag in the git repo.
        /// </summary>
        public const string Tag = "12.7.22";
        /// <summary>
        /// The base tag used to calculate git.SemVer, or empty string if not available.
        /// </summary>
        public const string BaseTag = "12.7.22";
        /// <summary>
        /// The remote URL for origin. Useful to provide typed links to the repository.
        /// </summary>
        public const string RepositoryUrl = "https://repo.example/product-development/Main.git";

        /// <summary>
        /// The semantic version based on the git repo tag and lastest commit info.
        /// </summary>
        public static class SemVer
        {
        /// <summary>
        /// The semantic version label prefixed with a dash, or empty string if there is no label.
        /// </summary>
        public const string DashLabel = "";
        /// <summary>
        /// The semantic version label part (including build metadata, if present)
        /// </summary>
        public const string Label = "";
        /// <summary>
        /// The semantic version major part.
        /// </summary>
            public const string Major = "12";
        /// <summary>
        /// The semantic version minor part.
        /// </summary>
            public const string Minor = "7";
        /// <summary>
        /// The semantic version patch part.
        /// </summary>
            public const string Patch = "22";
        /// <summary>
        /// Provides the source of the semantic version source. This value is calculated based on 
        /// https://github.com/dotnet/Nerdbank.GitVersioning/blob/master/doc/nbgv-cli.md#how-a-semantic-version-is-calculated
        /// </summary>
        public const string Source = nameof(Tag);
        }
        /// <summary>
        /// The base version for calculated semantic version (BaseTag without the 'v' prefix)
        /// </summary>
        public static class BaseVersion
        {
        /// <summary>
        /// The version part of the BaseTag 12.7.22
        /// </summary>
            public const string Major = "12";
        /// <summary>
        /// The version part of the BaseTag 12.7.22
        /// </summary>
            public const string Minor = "7";
        /// <summary>
        /// The version part of the BaseTag 12.7.22
        /// </summary>
            public const string Patch = "22";
        }
    }
}
#pragma warning restore
