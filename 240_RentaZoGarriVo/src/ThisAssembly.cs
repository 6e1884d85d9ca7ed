/// <summary>
/// Exposes source-control details as compile-time constants: a dirty flag as both bool and string,
/// the repository location, branch, short and full commit hash, commit time, commit count, tag and
/// base tag. BaseVersion and SemVer split the version into Major, Minor and Patch strings, with
/// SemVer's labels empty and Source naming the tag.
/// </summary>
internal class ThisAssembly
{
    public class Git
    {
        public const bool IsDirty = true;
        public const string IsDirtyString = "true";
        public const string RepositoryUrl = "https://git.vendor.example/git/Main.git";
        public const string Branch = "undefined";
        public const string Commit = "d87523920c1";
        public const string Sha = "d87523920c163a9912e501691585536d3264b725";
        public const string CommitDate = "2022-04-07T15:34:33+02:00";
        public const string Commits = "0";
        public const string Tag = "9.10.14";
        public const string BaseTag = "9.10.14";

        public class BaseVersion
        {
            public const string Major = "9";
            public const string Minor = "10";
            public const string Patch = "14";
        }

        public class SemVer
        {
            public const string Major = "9";
            public const string Minor = "10";
            public const string Patch = "14";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }
    }
}
