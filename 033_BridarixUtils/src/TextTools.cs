using System.IO;
using System.Linq;

namespace Bridarix.Utils
{
	public static class TextTools
	{
		/// <summary>
		/// Characters that Windows does not allow in file or folder names.
		/// </summary>
		public static readonly char[] ExcludedCharsFromPath = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

		/// <summary>
		/// Drops the excluded characters but keeps the directory separator, so a path stays a path.
		/// </summary>
		public static string RemoveInvalidCharsExpectDirectorySeparator(string text)
		{
			return new string(text.Where(c => c == Path.DirectorySeparatorChar || !ExcludedCharsFromPath.Contains(c)).ToArray());
		}

		/// <summary>
		/// Drops the characters not allowed in a file or folder name.
		/// </summary>
		public static string RemoveInvalidChars(string text)
		{
			return new string(text.Where(c => !ExcludedCharsFromPath.Contains(c)).ToArray());
		}

		public static int CountOccurencesOfChar(string text, char c)
		{
			return text == null ? 0 : text.Count(x => x == c);
		}
	}
}
