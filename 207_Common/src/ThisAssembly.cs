/// <summary>
/// Provides compile-time access to assembly metadata and Git information.
/// </summary>
internal class ThisAssembly
{
	/// <summary>Lists the Git details of the assembly.</summary>
	public static class Git
	{
		/// <summary>The URL of the repository remote.</summary>
		public const string RepositoryUrl = "https://git.example/Product-Development/Product.Main.git";

		/// <summary>The current Git branch name, as shown by "git rev-parse --abbrev-ref HEAD".</summary>
		public const string Branch = "HEAD";

		/// <summary>The latest Git commit ID, as shown by "git rev-parse --short=11 HEAD".</summary>
		public const string Commit = "e3804a44165";

		/// <summary>The latest Git commit ID SHA, as shown by "git rev-parse HEAD".</summary>
		public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

		/// <summary>The latest Git commit date, as shown by "git log -1 --format=format:%cI".</summary>
		public const string CommitDate = "2026-11-20T14:07:29Z";

		/// <summary>The number of commits in the history, as shown by "git rev-list --count HEAD".</summary>
		public const string Commits = "0";

		/// <summary>The latest Git tag.</summary>
		public const string Tag = "12.7.22";

		/// <summary>The base Git tag.</summary>
		public const string BaseTag = "12.7.22";

		/// <summary>Lists the Git base version details of the assembly.</summary>
		public static class BaseVersion
		{
			/// <summary>The 'major' version.</summary>
			public const string Major = "12";

			/// <summary>The 'minor' version.</summary>
			public const string Minor = "7";

			/// <summary>The 'patch' version.</summary>
			public const string Patch = "22";
		}

		/// <summary>Lists the Git SemVer details of the assembly.</summary>
		public static class SemVer
		{
			/// <summary>The 'major' version.</summary>
			public const string Major = "12";

			/// <summary>The 'minor' version.</summary>
			public const string Minor = "7";

			/// <summary>The 'patch' version.</summary>
			public const string Patch = "22";

			/// <summary>The 'release' label.</summary>
			public const string Label = "";

			/// <summary>The 'release' label with a leading dash ("" if empty).</summary>
			public const string DashLabel = "";

			/// <summary>The source of the SemVer details.</summary>
			public const string Source = "Tag";
		}
	}
}
