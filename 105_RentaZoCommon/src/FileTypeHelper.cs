/*
 * Classifies paths by extension into packages, project files and bilingual documents. Every check
 * goes through IsFileOfType, which also requires the file to exist, so a path to a missing file is
 * never classified. Each helper may test existence once for every extension it tries. XLZ and WSXZ
 * count as both package and bilingual.
 */
using System;
using System.IO;

namespace RentaZo.Common {
    public static class FileTypeHelper {
		public const string MPRX = ".mprx";
		public const string MPR = ".mpr";
		public const string MQDF = ".mqdf";
		public const string MQBKF = ".mqbkf";
		public const string MQBACK = ".mqback";
        public const string MQARCH = ".mqarch";

		public const string MQOUT = ".mqout";
		public const string TIPP = ".tipp";
		public const string SDLPPX = ".sdlppx";
		public const string PXF = ".pxf";
		public const string PPF = ".ppf";
		public const string XLZ = ".xlz";
		public const string WSXZ = ".wsxz";

		public const string MQXLIFF = ".mqxliff";
		public const string MQXLZ = ".mqxlz";
		public const string TTX = ".ttx";
		public const string TXLF = ".txlf";
		public const string TXML = ".txml";
		public const string XLF = ".xlf";
		public const string XLIF = ".xlif";
		public const string XLIFF = ".xliff";
		public const string XLIFFDOC = ".xliffdoc";

		public static bool IsPackage(string path) {
			return
				IsFileOfType(path, MQOUT) ||
				IsFileOfType(path, TIPP) ||
				IsFileOfType(path, SDLPPX) ||
				IsFileOfType(path, PXF) ||
				IsFileOfType(path, PPF) ||
				IsFileOfType(path, XLZ) ||
				IsFileOfType(path, WSXZ);
		}

		public static bool IsProjectFile(string path)
		{
			return
				IsFileOfType(path, MPR) ||
				IsFileOfType(path, MPRX);
		}

		/// <summary>
		/// GetExtension returns the last extension with its dot, so "a.tar.XLF" gives ".XLF", and
		/// the ordinal case-insensitive comparison then matches ".xlf".
		/// </summary>
		public static bool IsFileOfType(string filename, string expectedExtension)
		{
			var extension = Path.GetExtension(filename);
			return File.Exists(filename) && string.Compare(extension, expectedExtension, StringComparison.OrdinalIgnoreCase) == 0;
		}

		public static bool IsBilingual(string path) {
			return
				IsFileOfType(path, MQXLIFF) ||
				IsFileOfType(path, MQXLZ) ||
				IsFileOfType(path, TTX) ||
				IsFileOfType(path, TXLF) ||
				IsFileOfType(path, TXML) ||
				IsFileOfType(path, XLF) ||
				IsFileOfType(path, XLIF) ||
				IsFileOfType(path, XLIFF) ||
				IsFileOfType(path, XLIFFDOC) ||
				IsFileOfType(path, XLZ) ||
				IsFileOfType(path, WSXZ);
		}
    }
}
