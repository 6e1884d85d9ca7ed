/*
 * Picks a file name stem for an exported sheet: the sheet name when it is non-blank and free of
 * invalid file-name characters, otherwise the lowest number not yet taken by a .csv file in the
 * target directory.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal static class SheetNameHelper
    {
        public const string SheetPathConversionElement = "SheetPathConversion";
        public const string SheetNameElement = "SheetName";
        public const string SheetPathElement = "SheetPath";
        public const string SheetHiddenElement = "SheetHidden";

        public static string SuitableFileName(string sheetName, string dirPath)
        {
            if (!string.IsNullOrWhiteSpace(sheetName) && sheetName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0)
            {
                return sheetName;
            }
            // Example: with 0.csv and 1.csv present in dirPath this returns "2"; the stem comes
            // back without the extension.
            int i = 0;
            var fileSystem = DocConverterFileSystem.Default;
            while (fileSystem.File.Exists(System.IO.Path.ChangeExtension(System.IO.Path.Combine(dirPath, i.ToString()), "csv")))
            {
                i++;
            }
            return i.ToString();
        }
    }
}
