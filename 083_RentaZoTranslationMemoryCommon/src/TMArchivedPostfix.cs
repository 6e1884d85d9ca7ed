/*
 * Names and recognises archived TM directories, which end in the archive postfix followed by a
 * five-digit zero-padded index.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationMemory.Common
{
	public class TMArchivedPostfix
	{
		private static string postfixBase = ".archived";
		private static int maxIdx = 10000; // [0..maxIdx]
		private static int idxExtent = 5; // Equal to the number of decimal digits of maxIdx
		public static bool IsDirectoryArchived(string dir)
		{
			string pattern = TMArchivedPostfix.postfixBase + "[0-9]{" + TMArchivedPostfix.idxExtent.ToString() + "}$";
			return Regex.IsMatch(dir, pattern);
		}
		/// <summary>
		/// Returns only the name, not a path: with "Main" and root R, if R/Main.archived00000
		/// exists and R/Main.archived00001 does not, the result is "Main.archived00001". Once
		/// indexes 0 to 10000 are all taken, the throw is reached.
		/// </summary>
		public static string GetArchivedName(string tmsRootDir, string tmName)
		{
			string text = tmName + TMArchivedPostfix.postfixBase;
			for (int i = 0; i <= TMArchivedPostfix.maxIdx + 1; i++)
			{
				if (i == TMArchivedPostfix.maxIdx + 1)
				{
					throw new ArgumentOutOfRangeException("TM Archive index reached maximum");
				}
				string indexText = i.ToString().PadLeft(TMArchivedPostfix.idxExtent, '0');
				if (!Directory.Exists(Path.Combine(tmsRootDir, text + indexText)))
				{
					text += indexText;
					break;
				}
			}
			return text;
		}
	}
}
