/*
 * Build-time constants describing the source-control state this assembly was built from: branch,
 * short and full commit hash, commit date, tag and version parts. Every value is a string,
 * including the numeric ones, so callers must parse them to get numbers.
 */
using System.Diagnostics.CodeAnalysis;

partial class ThisAssembly
{
	public static partial class Git
	{
		public const string RepositoryUrl = @"https://repo.example/development/product.git";
		public const string Branch = @"HEAD";
		public const string Commit = @"e3804a44165";
		public const string Sha = @"e3804a441656f38cd50f6efae6f3dc2d4650e61e";
		public const string CommitDate = @"2026-11-20T14:07:29Z";
		public const string Commits = @"0";
		public const string Tag = @"12.7.22";
		public const string BaseTag = @"12.7.22";

		public static partial class BaseVersion
		{
			public const string Major = @"12";
			public const string Minor = @"7";
			public const string Patch = @"22";
		}

		public static partial class SemVer
		{
			public const string Major = @"12";
			public const string Minor = @"7";
			public const string Patch = @"22";
			/// <summary>
			/// Label and DashLabel are empty, so this version carries no pre-release suffix.
			/// </summary>
			public const string Label = @"";
			public const string DashLabel = @"";
			public const string Source = @"Tag";
		}
	}
}
