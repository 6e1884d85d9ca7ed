/*
 * Shared helpers for the IDML converter: a unique temporary folder path, unpacking a zip archive
 * into a folder, and packing a folder into a zip with SharpZipLib. It also has small parsers for
 * boolean attribute strings and font style names, and for splitting text at line breaks or tabs.
 * Every method is static and works only on its arguments and the file system.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.Common.Utils;

namespace RentaZo.DocConverters.IDML

{
    internal class IdmlCommon
    {
        /// <summary>
        /// Undetermined is the first member, so default(ThreeStateBool) is Undetermined;
        /// InterpretBoolValueAsTreeState never returns it.
        /// </summary>
        internal enum ThreeStateBool
        {
            Undetermined,
            False,
            True
        }

        /// <summary>
        /// Returns a path under the temporary root with an "IdmlTmp"-based name chosen by
        /// IOHelper.GetUniqueSubfolder.
        /// </summary>
        internal static string GetTempraryFolderPath()
        {
            string szRootPath = TempPathHelper.GetTempPathC();
            string szTempPath = IOHelper.GetUniqueSubfolder(szRootPath, "IdmlTmp");
            return szTempPath;
        }

        /// <summary>
        /// Unpacks the zip at filePath under tempFolderName. It returns false only when opening the
        /// file throws IOException; errors raised while reading entries propagate to the caller.
        /// Each entry name goes through ZipEntryPathResolver.Resolve before any folder or file is
        /// created.
        /// </summary>
        public static bool ExtractFile(string filePath, string tempFolderName)
        {
            var fs = DocConverterFileSystem.Default;
            Stream zipStream;
            try
            {
                zipStream = fs.File.OpenRead(filePath);
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            using (zipStream)
            {
                var zipInputStream = new ZipInputStream(zipStream);
                ZipEntry entry;

                // One 64 KiB buffer is reused for every entry; Read returns 0 at the end of the
                // current entry, which ends the inner loop.
                int size = 65536;
                byte[] data = new byte[size];
                while ((entry = zipInputStream.GetNextEntry()) != null)
                {
                    if (entry.IsDirectory)
                    {
                        fs.Directory.CreateDirectory(ZipEntryPathResolver.Resolve(tempFolderName, entry.Name));
                        continue;
                    }
                    var dst = ZipEntryPathResolver.Resolve(tempFolderName, entry.Name);
                    // Parent folders are created for file entries too, since an archive need not
                    // contain separate directory entries.
                    fs.Directory.CreateDirectory(Path.GetDirectoryName(dst));
                    using (var outputStream = fs.File.OpenWrite(dst))
                    {
                        int length;
                        while ((length = zipInputStream.Read(data, 0, data.Length)) > 0)
                        {
                            outputStream.Write(data, 0, length);
                        }
                        outputStream.Close();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes every file under tempFolderName, searching all subfolders, as one entry into a
        /// new zip at destfile and replaces any existing file there. Only files become entries, so
        /// empty folders are not stored, and Zip64 is turned off.
        /// </summary>
        public static void CompressDirectory(string tempFolderName, string destfile)
        {
            var fs = DocConverterFileSystem.Default;
            using (FileSystemStream strmZipOutputStream = fs.File.Create(destfile))
            {
                using (ZipOutputStream zipOutputStream = new ZipOutputStream(strmZipOutputStream))
                {
                    zipOutputStream.UseZip64 = UseZip64.Off;
                    var directoryInfo = fs.DirectoryInfo.New(tempFolderName);

                    var fileInfoArray = directoryInfo.GetFiles("*", SearchOption.AllDirectories);
                    int size = 65536;
                    byte[] data = new byte[size];
                    foreach (IFileInfo fileInfo in fileInfoArray)
                    {
                        // The entry name is the path relative to tempFolderName, found by deleting
                        // tempFolderName plus a separator from the full name. This works only when
                        // tempFolderName is spelled the way FullName spells it; for example,
                        // /tmp/a and /tmp/a/XML/Tags.xml give XML/Tags.xml.
                        var path = fileInfo.FullName.Replace(tempFolderName + Path.DirectorySeparatorChar, "");
                        //convert to UTF-8 (8bit Unicode) multibyte encoding
                        path = Encoding.Default.GetString(Encoding.UTF8.GetBytes(path));
                        // Zip entry names use forward slashes as separators.
                        path = path.Replace('\\', '/');
                        ZipEntry entry = new ZipEntry(path);
                        entry.Flags = 6;
                        zipOutputStream.PutNextEntry(entry);

                        using (FileSystemStream fileStream = fs.FileStream.New(fileInfo.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            int count;
                            while ((count = fileStream.Read(data, 0, data.Length)) > 0)
                            {
                                zipOutputStream.Write(data, 0, count);
                            }
                            fileStream.Close();
                        }
                        zipOutputStream.CloseEntry();
                    }
                    zipOutputStream.Close();
                }
            }
        }

        /// <summary>
        /// Accepts "1", "true", "0" and "false" in any letter case, so "True" gives true. Anything
        /// else, including an empty string or padded text such as " true", throws
        /// ApplicationException, and null throws from ToLower.
        /// </summary>
        internal static bool InterpretBoolValue(string boolValue)
        {
            if (boolValue.ToLower(CultureInfo.InvariantCulture) == "1" || boolValue.ToLower(CultureInfo.InvariantCulture) == "true")
            {
                return true;
            }
            else if (boolValue.ToLower(CultureInfo.InvariantCulture) == "0" || boolValue.ToLower(CultureInfo.InvariantCulture) == "false")
            {
                return false;
            }
            else
            {
                throw new ApplicationException("Unexpected bool value");
            }
        }

        /// <summary>
        /// Maps InterpretBoolValue onto ThreeStateBool and throws on the same inputs.
        /// </summary>
        internal static ThreeStateBool InterpretBoolValueAsTreeState(string p)
        {
            if (InterpretBoolValue(p))
                return ThreeStateBool.True;
            else
                return ThreeStateBool.False;
        }

        /// <summary>
        /// Sets the bold and italic flags from case-sensitive substrings of a font style name. A
        /// flag is written only when a keyword appears, so "Light" leaves both flags as the caller
        /// passed them, while "Regular" first turns both Off. "Semibold" does not contain "Bold"
        /// with a capital B, so it sets bold only when treatSemiboldAsBold is true; "Semibold
        /// Italic" with false turns italic On and leaves bold unchanged.
        /// </summary>
        internal static void InterpretBIUFormating(string fontStyle, ref InterpretedFormating.FormatingType interpretedBold, ref InterpretedFormating.FormatingType interpretedItalic, bool treatSemiboldAsBold)
        {
            if (fontStyle.Contains("Regular"))
            {
                interpretedBold = InterpretedFormating.FormatingType.Off;
                interpretedItalic = InterpretedFormating.FormatingType.Off;
                //even with regular, continue looking for the bold style
                //e.g. "Semibold Italic" also contains " Italic "
            }
            if (fontStyle.Contains("Bold"))
            {
                interpretedBold = InterpretedFormating.FormatingType.On;
            }
            if (fontStyle.Contains("Italic"))
            {
                interpretedItalic = InterpretedFormating.FormatingType.On;
            }
            if ((fontStyle.Contains("Semibold")) && (treatSemiboldAsBold))
            {
                interpretedBold = InterpretedFormating.FormatingType.On;
            }
        }

        /// <summary>
        /// Each CRLF pair is first turned into U+2028, then the string is split at every U+2028. A
        /// line separator already in the text therefore also splits, while a lone \n or \r stays
        /// inside its piece. At least one item is always returned: "" gives one empty string, and
        /// "a\r\nb\r\n" gives "a", "b", "".
        /// </summary>
        internal static List<string> BreakStringAlongNewLines(string val)
        {
            val = val.Replace("\r\n", ((char)8232).ToString());
            List<string> paragraphs = new List<string>();
            string current = "";
            for (int i = 0; i < val.Length; i++)
            {
                if (val[i] == (char)8232)
                {
                    paragraphs.Add(current);
                    current = "";
                }
                else
                {
                    current += val[i].ToString();
                }
            }
            paragraphs.Add(current);
            return paragraphs;
        }

        /// <summary>
        /// Splits at each tab and keeps empty pieces, so "a\t\tb" gives "a", "", "b"; a string
        /// without a tab comes back as the only item.
        /// </summary>
        internal static List<string> BreakStringAlongTabs(string val)
        {
            List<string> paragraphs = new List<string>();
            string current = "";
            for (int i = 0; i < val.Length; i++)
            {
                if (val[i] == (char)'\t')
                {
                    paragraphs.Add(current);
                    current = "";
                }
                else
                {
                    current += val[i].ToString();
                }
            }
            paragraphs.Add(current);
            return paragraphs;
        }
    }
}
