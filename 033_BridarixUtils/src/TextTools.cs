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
		/// The reserved device names (120's ConfirmPackageViewModel checks package names against them).
		/// </summary>
		public static System.Collections.Generic.IEnumerable<string> ReserverFolderOrFileNames => reservedNames;

		/// <summary>
		/// Whether the name can't be a file or folder name: it holds an excluded character or is a
		/// reserved device name.
		/// </summary>
		public static bool HasInvalidCharsOrReservedNames(this string name)
		{
			return name.IndexOfAny(ExcludedCharsFromPath) >= 0
				|| reservedNames.Contains(name.Split('.')[0].Trim().ToUpperInvariant());
		}

		/// <summary>
		/// Whether the two names differ, but only by characters at the end that a file or folder name cannot keep (Windows
		/// drops trailing spaces and dots), so both would name the same folder. The rename checks of the resource property
		/// dialogs reject such a new name.
		/// </summary>
		public static bool TextsDifferOnlyAtInvalidCharsAtEnd(string original, string changed)
		{
			if (original == null || changed == null || original == changed)
				return false;
			char[] droppedAtEnd = { ' ', '.' };
			return original.TrimEnd(droppedAtEnd) == changed.TrimEnd(droppedAtEnd);
		}

		public static int CountOccurencesOfChar(string text, char c)
		{
			return text == null ? 0 : text.Count(x => x == c);
		}

		/// <summary>
		/// The stretch an edit changed: the lengths of the common start and of the common end (not overlapping it)
		/// of the text before and after.
		/// </summary>
		public static void ChangedStretch(string before, string after, out int prefix, out int suffix)
		{
			prefix = suffix = 0;
			while (prefix < before.Length && prefix < after.Length && before[prefix] == after[prefix]) prefix++;
			while (suffix < before.Length - prefix && suffix < after.Length - prefix
				&& before[before.Length - 1 - suffix] == after[after.Length - 1 - suffix]) suffix++;
		}

		/// <summary>
		/// A field of a delimited text file as written: enclosed in quotes, its quotes doubled, when it holds the separator,
		/// a quote or a line break; else as it is.
		/// </summary>
		public static string QuoteForCSVExportIfNecessary(string content, char separator)
		{
			if (string.IsNullOrEmpty(content))
				return content ?? string.Empty;
			if (content.IndexOf(separator) < 0 && content.IndexOfAny(new[] { '"', '\r', '\n' }) < 0)
				return content;
			return "\"" + content.Replace("\"", "\"\"") + "\"";
		}
	}
}
