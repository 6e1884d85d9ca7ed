/// <summary>
/// Build metadata constants for this assembly. All values are strings, including the numeric counts
/// and version parts, so callers must parse them to compare. The pre-release label is empty, so the
/// full version string is just major, minor and patch joined with dots, for example 12.7.22.
/// Nothing here is read at runtime by the converter code in this file set.
/// </summary>
internal class ThisAssembly
{
	/// <summary>
	/// Git repository related information.
	/// </summary>
	public static class Git
	{
		/// <summary>
		/// Gets the git repository URL.
		/// </summary>
		public const string RepositoryUrl = "https://git.example/team/product.git";
		/// <summary>
		/// Gets the branch name.
		/// </summary>
		public const string Branch = "HEAD";
		/// <summary>
		/// Gets the last commit short SHA.
		/// </summary>
		public const string Commit = "e3804a44165";
		/// <summary>
		/// Gets the last commit full SHA.
		/// </summary>
		public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
		/// <summary>
		/// Gets the last commit date.
		/// </summary>
		public const string CommitDate = "2026-11-20T14:07:29Z";
		/// <summary>
		/// Gets the amount of commits since Tag.
		/// </summary>
		public const string Commits = "0";
		/// <summary>
		/// Gets the last repository Tag.
		/// </summary>
		public const string Tag = "12.7.22";
		/// <summary>
		/// Gets the last repository semantic version Tag.
		/// </summary>
		public const string BaseTag = "12.7.22";

		/// <summary>
		/// Semantic version related information.
		/// </summary>
		public static class BaseVersion
		{
			/// <summary>
			/// Gets the semantic version major number.
			/// </summary>
			public const string Major = "12";
			/// <summary>
			/// Gets the semantic version minor number.
			/// </summary>
			public const string Minor = "7";
			/// <summary>
			/// Gets the semantic version patch number.
			/// </summary>
			public const string Patch = "22";
		}

		/// <summary>
		/// NuGet SemVer related information.
		/// </summary>
		public static class SemVer
		{
			/// <summary>
			/// Gets the semantic version major number.
			/// </summary>
			public const string Major = "12";
			/// <summary>
			/// Gets the semantic version minor number.
			/// </summary>
			public const string Minor = "7";
			/// <summary>
			/// Gets the semantic version patch number.
			/// </summary>
			public const string Patch = "22";
			/// <summary>
			/// Gets the semantic version pre-release label.
			/// </summary>
			public const string Label = "";
			/// <summary>
			/// Gets the semantic version pre-release label prefixed with a dash.
			/// </summary>
			public const string DashLabel = "";
			/// <summary>
			/// Gets the source of the SemVer.
			/// </summary>
			public const string Source = "Tag";
		}
	}
}
