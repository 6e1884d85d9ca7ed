using System;
using System.IO;

namespace RentaZo.Common.Utils
{
	/// <summary>
	/// Maps the name of a zip entry to a path under the folder it is extracted to. Both '/' and '\'
	/// in the name separate folders, a leading one is dropped; a name that leads outside the folder (as "..\x") is refused.
	/// </summary>
	public static class ZipEntryPathResolver
	{
		public static string Resolve(string baseDir, string entryName)
		{
			string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string relPath = entryName.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
			string fullPath = Path.GetFullPath(Path.Combine(basePath, relPath));
			if (!fullPath.Equals(basePath, StringComparison.OrdinalIgnoreCase)
				&& !fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException("The zip entry '" + entryName + "' points outside of the target folder.");
			return fullPath;
		}
	}
}
