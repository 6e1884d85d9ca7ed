partial class ThisAssembly
{
	static partial class Git
	{
		/// <summary>
		/// These are const strings, so any assembly that uses them embeds their values when it is
		/// compiled, and does not see new values until it is rebuilt.
		/// </summary>
		public const string RepositoryUrl = "https://git.example/Acme-Development/Acme.Main.git";
		public const string Branch = "HEAD";
		public const string Commit = "00841f7b3fd";
		public const string Sha = "00841f7b3fd5f60a7ac1ba0a6927a85f390d75f1";
		public const string CommitDate = "2026-10-19T18:32:58Z";
		/// <summary>
		/// The commit count is stored as a string, so callers must parse it before doing arithmetic
		/// with it.
		/// </summary>
		public const string Commits = "0";
		public const string Tag = "12.6.28";
		public const string BaseTag = "12.6.28";
	}
}

/// <summary>Provides access to the BaseVersion attribute.</summary>
partial class ThisAssembly
{
	static partial class Git
	{
		static partial class BaseVersion
		{
			/// <summary>
			/// Version parts are strings, so comparing them directly compares text, not numbers;
			/// parse them before ordering versions.
			/// </summary>
			public const string Major = "12";
			public const string Minor = "6";
			public const string Patch = "28";
		}
	}
}

/// <summary>Provides access to the SemVer attribute.</summary>
partial class ThisAssembly
{
	static partial class Git
	{
		static partial class SemVer
		{
			public const string Major = "12";
			public const string Minor = "6";
			public const string Patch = "28";
			public const string Label = "";
			public const string DashLabel = "";
			public const string Source = "Tag";
		}
	}
}
