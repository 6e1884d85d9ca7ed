/// <summary>
/// Holds compile-time string constants that describe the source control state of the build:
/// repository location, branch, commit hashes, commit date, commit count and tag, plus the version
/// split into major, minor and patch, once as a base version and once as semantic version parts
/// with an empty label.
/// </summary>
class ThisAssembly
{
    static public class Git
	{
		public const string RepositoryUrl = "https://git.example/dev/main.git";
		public const string Branch = "HEAD";
		public const string Commit = "e3804a44165";
		public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
		public const string CommitDate = "2026-11-20T14:07:29Z";
		public const string Commits = "0";
		public const string Tag = "12.7.22";
		public const string BaseTag = "12.7.22";
		static public class BaseVersion
		{
			public const string Major = "12";
			public const string Minor = "7";
			public const string Patch = "22";
		}
		static public class SemVer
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
