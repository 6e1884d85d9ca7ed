/*
 * Sets the assembly, informational and file version attributes to one shared version string, with
 * warning 1591 (missing XML documentation) suppressed around them. ThisAssembly exposes
 * repository, branch, commit, tag and version details as string constants.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

[assembly: AssemblyVersion("12.7.22")]

[assembly: AssemblyInformationalVersion("12.7.22")]
[assembly: AssemblyFileVersion("12.7.22")]
#pragma warning restore 1591

/// <summary>
/// These are const fields, so any code that reads them gets the values inlined at compile time.
/// </summary>
internal class ThisAssembly
{
    public static class Git
    {
        public const string RepositoryUrl = @"https://git.example/team/app.git";
        public const string Branch = @"HEAD";
        public const string Commit = @"e3804a44165";
        public const string Sha = @"e3804a441656f38cd50f6efae6f3dc2d4650e61e";
        public const string CommitDate = @"2026-11-20T14:07:29Z";
        public const string Commits = @"0";
        public const string Tag = @"12.7.22";
        public const string BaseTag = @"12.7.22";

        /// <summary>
        /// BaseVersion and SemVer split the version into major, minor and patch parts, each kept as
        /// a string rather than a number.
        /// </summary>
        public static class BaseVersion
        {
            public const string Major = @"12";
            public const string Minor = @"7";
            public const string Patch = @"22";
        }

        public static class SemVer
        {
            public const string Major = @"12";
            public const string Minor = @"7";
            public const string Patch = @"22";
            public const string Label = @"";
            public const string DashLabel = @"";
            public const string Source = @"Tag";
        }
    }
}
