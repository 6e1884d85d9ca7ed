/// <summary>
/// Provides compile-time version information for the code that's being compiled.
/// </summary>
internal class ThisAssembly
{
	/// <summary>
	/// Provides compile-time git version information for the code that's being compiled.
	/// </summary>
	public static class Git
	{
		/// <summary>
		/// Indicates the URL for the upstream repository, as configured in .git/config.</summary>
		public const string RepositoryUrl = "https://repo.example/team/Main.git";
		/// <summary>
		/// Indicates the current branch, as specified in .git/HEAD.</summary>
		public const string Branch = "HEAD";
		/// <summary>
		/// Indicates the abbreviated commit hash of the current HEAD.</summary>
		public const string Commit = "e3804a44165";
		/// <summary>
		/// Indicates the full commit hash of the current HEAD.</summary>
		public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
		/// <summary>
		/// Indicates the commit date in ISO-8601 of the current HEAD.</summary>
		public const string CommitDate = "2026-11-20T14:07:29Z";
		/// <summary>
		/// Indicates the number of commits from the current commit to the last tag.</summary>
		public const string Commits = "0";
		/// <summary>
		/// Indicates the version from the last tag.</summary>
		public const string Tag = "12.7.22";
		/// <summary>
		/// Indicates the version from the tag without release label.</summary>
		public const string BaseTag = "12.7.22";

		/// <summary>
		/// Provides the base version from git.</summary>
		public static class BaseVersion
		{
			/// <summary>
			/// Indicates the 'Major' portion of the base version.</summary>
			public const string Major = "12";
			/// <summary>
			/// Indicates the 'Minor' portion of the base version.</summary>
			public const string Minor = "7";
			/// <summary>
			/// Indicates the 'Patch' portion of the base version.</summary>
			public const string Patch = "22";
		}

		/// <summary>
		/// Provides the SemVer 2.0 version from git.</summary>
		public static class SemVer
		{
			/// <summary>
			/// Indicates the 'Major' portion of the SemVer.</summary>
			public const string Major = "12";
			/// <summary>
			/// Indicates the 'Minor' portion of the SemVer.</summary>
			public const string Minor = "7";
			/// <summary>
			/// Indicates the 'Patch' portion of the SemVer.</summary>
			public const string Patch = "22";
			/// <summary>
			/// Indicates the 'ReleaseLabel' portion of the SemVer.</summary>
			public const string Label = "";
			/// <summary>
			/// Indicates the 'DashLabel' portion of the SemVer, i.e. either empty, or "-Label".</summary>
			public const string DashLabel = "";
			/// <summary>
			/// Indicates the SemVer source, i.e. either "Tag", "Branch".</summary>
			public const string Source = "Tag";
		}
	}
}
