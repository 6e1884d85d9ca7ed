using System.Text.RegularExpressions;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
	/// <summary>
	/// Search expressions that pick the exported files to archive: file paths relative to the export folder
	/// with '*' (any run of characters) and '?' (one character) wildcards.
	/// </summary>
	public static class ExportedFilesSearchExpressionHelper
	{
		/// <summary>The whole relative path must match the expression; case is ignored.</summary>
		public static Regex CreateRegexForWildcardPatternMatch(string expression)
		{
			return new Regex("^" + Regex.Escape(expression).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
		}
	}
}
