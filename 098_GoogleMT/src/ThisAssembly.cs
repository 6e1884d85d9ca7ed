/// <summary>
/// Provides assembly information.
/// </summary>
internal class ThisAssembly
{

	/// <summary>
	/// Holds information about the Git repository.
	/// </summary>
	public static class Git
	{
		#region Constants

		/// <summary>
		/// The url to the Git repository.
		/// </summary>
		public const string RepositoryUrl = "https://git.example/team/Main.git";
		/// <summary>
		/// The current Git branch.
		/// </summary>
		public const string Branch = "HEAD";
		/// <summary>
		/// The current Git HEAD commit SHA.
		/// </summary>
		public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
		/// <summary>
		/// The current Git HEAD commit short SHA.
		/// </summary>
		public const string Commit = "e3804a44165";
		/// <summary>
		/// The commit date of the current Git HEAD commit.
		/// </summary>
		public const string CommitDate = "2026-11-20T14:07:29Z";
		/// <summary>
		/// The number of commits in the current Git branch.
		/// </summary>
		public const string Commits = "0";
		/// <summary>
		/// The most recent Git tag.
		/// </summary>
		public const string Tag = "12.7.22";
		/// <summary>
		/// The most recent Git semver tag, or major.minor if there's no semver tag.
		/// </summary>
		public const string BaseTag = "12.7.22";

		#endregion

		/// <summary>
		/// The version of the base Git tag.
		/// </summary>
		public static class BaseVersion
		{
			#region Constants

			/// <summary>
			/// The major version number.
			/// </summary>
			public const string Major = "12";

			/// <summary>
			/// The minor version number.
			/// </summary>
			public const string Minor = "7";

			/// <summary>
			/// The patch number digit.
			/// </summary>
			public const string Patch = "22";

			#endregion
		}

		/// <summary>
		/// The SemVer values of the most recent Git semver tag or major.minor if there's no semver tag.
		/// </summary>
		public static class SemVer
		{
			#region Constants

			/// <summary>
			/// The major version number.
			/// </summary>
			public const string Major = "12";

			/// <summary>
			/// The minor version number.
			/// </summary>
			public const string Minor = "7";

			/// <summary>
			/// The patch digit.
			/// </summary>
			public const string Patch = "22";

			/// <summary>
			/// The prelease label. Empty if not prerelease.
			/// </summary>
			public const string Label = "";

			/// <summary>
			/// The prelease label with dot prefix. Empty if not prerelease.
			/// </summary>
			public const string DashLabel = "";

			/// <summary>
			/// The source of the semantic version.
			/// </summary>
			public const string Source = "Tag";

			#endregion
		}
	}
}
