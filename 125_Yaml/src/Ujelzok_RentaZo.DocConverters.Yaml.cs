#pragma warning disable

/// <summary>
/// Build-time version constants; each member is a compile-time const, so any assembly referencing
/// them copies the value in at its own build and sees a rebuild of this one only after recompiling.
/// </summary>
internal class ThisAssembly
{
	/// <summary>
	/// Git version information
	/// </summary>
	public static class Git
	{

		/// <summary>Git repository URL from where the current assembly was built.</summary>
		public const string RepositoryUrl = "https://git.example/product-dev/product.git";

		/// <summary>Git branch that was used when building the assembly.</summary>
		public const string Branch = "HEAD";

		/// <summary>Git commit hash used when building the assembly.</summary>
		public const string Commit = "e3804a44165";

		/// <summary>Git sha used when building the assembly.</summary>
		public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

		/// <summary>Git commit date used when building the assembly.</summary>
		public const string CommitDate = "2026-11-20T14:07:29Z";

		/// <summary>Git commits since base tag used when building the assembly.</summary>
		public const string Commits = "0";

		/// <summary>Git tag used when building the assembly.</summary>
		public const string Tag = "12.7.22";

		/// <summary>Git base tag used when building the assembly.</summary>
		public const string BaseTag = "12.7.22";

		/// <summary>Git base version information, if the project imports `MinVer`</summary>
		public static class BaseVersion
		{

			/// <summary>Git base version major number, if the project imports `MinVer`</summary>
			public const string Major = "12";

			/// <summary>Git base version minor number, if the project imports `MinVer`</summary>
			public const string Minor = "7";

			/// <summary>Git base version patch number, if the project imports `MinVer`</summary>
			public const string Patch = "22";
		}

		/// <summary>Git SemVer information, if the project imports `MinVer`</summary>
		public static class SemVer
		{

			/// <summary>Git SemVer major number, if the project imports `MinVer`</summary>
			public const string Major = "12";

			/// <summary>Git SemVer minor number, if the project imports `MinVer`</summary>
			public const string Minor = "7";

			/// <summary>Git SemVer patch number, if the project imports `MinVer`</summary>
			public const string Patch = "22";

			/// <summary>Git SemVer label, if the project imports `MinVer`</summary>
			public const string Label = "";

			/// <summary>Git SemVer dash label, if the project imports `MinVer`</summary>
			public const string DashLabel = "";

			/// <summary>Git SemVer source information, if the project imports MinVer</summary>
			public const string Source = "Tag";
		}
	}
}
