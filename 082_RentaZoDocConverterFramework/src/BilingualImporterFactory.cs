/*
 * Returns the importer for a bilingual format. For XLIFF, the file is checked first. If its first
 * four bytes, read as an Int32, equal the constant tested below, it is opened as a zip archive and
 * its first .xlf or .mqxliff entry is read. Otherwise the file is read directly as XML. The
 * tool-version of the first tool element then decides the outcome: older versions raise
 * NotSupportedException, and newer ones get a reflectively constructed BilingualXliffImporter.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.DocConverterFramework
{
    public static class BilingualImporterFactory
    {
        public static IBilingualImporter GetImporter(ImportOptions.BilingualFormats format, ImportTask importTask, IProgressContext progressContext)
        {
            switch (format)
            {
                case ImportOptions.BilingualFormats.XLIFF:
                    {
                        // This reads the file at OriginalPath, so that file must exist and be
                        // readable before an XLIFF importer can be chosen.
                        if (!legacyXLIFFImportNeeded(importTask.ImportOptions.OriginalPath))
                        {
                            // The importer type is loaded from an assembly-qualified name and
                            // built through its (ImportTask, IProgressContext) constructor.
                            return (IBilingualImporter)ConstructionHelper.ConstructObject("RentaZo.TranslationEnvironment.BilingualXliffImporter, RentaZo.DocConverterFramework",
                                                                                        new Type[] { typeof(ImportTask), typeof(IProgressContext) },
                                                                                        new object[] { importTask, progressContext });
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    }
                case ImportOptions.BilingualFormats.BilingRTF:
                case ImportOptions.BilingualFormats.TableRTF:
                    // Both RTF formats are refused here, because the message states that the
                    // MSWord filter handles them.
                    throw new InvalidOperationException("Bilingual RTF and Table RTF formats should be imported by MSWord filter.");

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The format comes from the task's own import options.
        /// </summary>
        public static IBilingualImporter GetImporter(ImportTask importTask, IProgressContext progressContext)
        {
            return GetImporter(importTask.ImportOptions.BilingualFormat, importTask, progressContext);
        }

        private static bool legacyXLIFFImportNeeded(string filePath)
        {
            IFileSystem fs = DocConverterFileSystem.Default;
            int a = 0;
            using (var str = fs.File.Open(filePath, FileMode.Open))
            {
                byte[] bb = new byte[4];
                str.Read(bb, 0, 4);
                // BitConverter uses the machine's byte order when turning the first four bytes
                // into the value compared below.
                a = BitConverter.ToInt32(bb, 0);
            }
            if (67324752 == a)
            {

                using (var zs = new ICSharpCode.SharpZipLib.Zip.ZipFile(fs.File.OpenRead(filePath)))
                {
                    // checking for xlf inside because the filter is used for mqxliff import as well.
                    Stream zipInputStream = null;

                    // The first entry with a matching extension wins, and later XLIFF entries in
                    // the archive are ignored.
                    foreach (ZipEntry entry in zs)
                    {
                        string extension = System.IO.Path.GetExtension(entry.Name);
                        if (extension == ".xlf" || extension == ".mqxliff")
                        {
                            zipInputStream = zs.GetInputStream(entry);
                            break;
                        }
                    }
                    if (zipInputStream != null)
                    {
                        using (XmlReader reader = XmlReader.Create(zipInputStream))
                        {
                            return checkXLIFFVersion(reader);
                        }
                    }
                    else
                        throw new Exception("Document file not found.");
                }

            }
            else
            {

                using (var stream = fs.File.OpenRead(filePath))
                using (var reader = new StreamReader(stream))
                using (XmlReader r = XmlReader.Create(reader))
                {
                    return checkXLIFFVersion(r);
                }

            }
        }

        /// <summary>
        /// Reads forward to the first tool element. A missing element or a missing tool-version
        /// attribute throws, and new Version throws on a malformed string. For example, "5.2"
        /// counts as legacy (true) and "6.0" does not (false).
        /// </summary>
        private static bool checkXLIFFVersion(XmlReader reader)
        {
            if (reader.ReadToFollowing("tool"))
            {
                var tooVer = reader.GetAttribute("tool-version");
                if (tooVer == null)
                    throw new Exception("Tool-version attribute not found.");
                var ver = new Version(tooVer);
                if (ver.Major < 6)
                    return true;
                else
                    return false;
            }
            else
                throw new Exception("Tool element is not found");
        }
    }
}
