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

		// The device names Windows reserves (also with an extension): CON, PRN, AUX, NUL, COM1-9, LPT1-9.
		private static readonly string[] reservedNames = new[] { "CON", "PRN", "AUX", "NUL" }
			.Concat(Enumerable.Range(1, 9).SelectMany(i => new[] { "COM" + i, "LPT" + i })).ToArray();

		/// <summary>
		/// Whether the name can't be a file or folder name: it holds an excluded character or is a
		/// reserved device name.
		/// </summary>
		public static bool HasInvalidCharsOrReservedNames(this string name)
		{
			return name.IndexOfAny(ExcludedCharsFromPath) >= 0
				|| reservedNames.Contains(name.Split('.')[0].Trim().ToUpperInvariant());
		}

		public static int CountOccurencesOfChar(string text, char c)
		{
			return text == null ? 0 : text.Count(x => x == c);
		}
	}
}
