/*
 * Builds a list of WorldServer file descriptors for an import source, which is a single file or a
 * zip archive, and the split mode decides how much of each file is read. In Split or NotSet mode
 * each accepted file is parsed with XmlTextReader, and getFileInformation adds one descriptor per
 * file element, with a 1-based index and a cleaned original attribute. An empty file, a malformed
 * one, or one with no file elements still gets a single descriptor for the whole file. In
 * DoNotSplit mode only archives are handled: each accepted entry gets one descriptor and its
 * content is never opened. WorldServerFileExaminer decides which names are accepted and supplies
 * the IsSDLXLIFF flag stored in every descriptor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using RentaZo.Common.Utils;
using RentaZo.DocConverters.WorldServer.Common;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class WorldServerPackageImportHandler
    {
        /// <summary>
        /// The empty and null results differ by branch. A plain file rejected by the examiner in
        /// split mode yields an empty list, while any plain file in DoNotSplit mode yields null, so
        /// callers have to handle both. An enum value outside the three named cases throws.
        /// </summary>
        public static List<WorldServerFileInformation> GetInformationFromSourceFile(string filePath, bool zipped, DocumentSplitMode splitDocuments)
        {
            var fileSystem = DocConverterFileSystem.Default;
            switch (splitDocuments)
            {
                // NotSet follows exactly the same path as Split.
                case DocumentSplitMode.NotSet:
                case DocumentSplitMode.Split:
                    {
                        if (zipped)
                        {
                            var fileInformations = new List<WorldServerFileInformation>();
                            // The archive stream and the ZipFile stay open for the whole loop,
                            // because every entry is read through fileZip.GetInputStream.
                            using var fileStream = fileSystem.File.OpenRead(filePath);
                            using ZipFile fileZip = new(fileStream);
                            foreach (ZipEntry entry in fileZip)
                            {
                                // Directory entries are skipped. entry.Name keeps its folder path
                                // and only Path.GetFileName of it is stored, so two entries with
                                // the same name in different folders give descriptors with equal
                                // names.
                                if (!entry.IsFile)
                                    continue;

                                var fileExaminer = new WorldServerFileExaminer(entry.Name, zipped);
                                if (!fileExaminer.IsValidWorldServerFile)
                                    continue;
                                bool isEmptyEntry;
                                // The emptiness check uses up its own entry stream, which is why a
                                // second input stream is opened for parsing.
                                using (var entryStream = fileZip.GetInputStream(entry))
                                {
                                    isEmptyEntry = XmlHelper.IsEmptyFile(entryStream);
                                }

                                if (isEmptyEntry)
                                {
                                    fileInformations.Add(new WorldServerFileInformation(Path.GetFileName(entry.Name), Path.GetFileName(entry.Name), fileExaminer.IsSDLXLIFF));
                                    continue;
                                }

                                // These using declarations dispose the reader and its entry stream
                                // at the end of each loop iteration, not at the end of the method.
                                using var streamReader = new StreamReader(fileZip.GetInputStream(entry));
                                using XmlTextReader reader = new XmlTextReader(streamReader);
                                var fileInformationsFromEntry = getFileInformation(reader, entry.Name, fileExaminer.IsSDLXLIFF);

                                // An empty list means either no file element or a read error that
                                // getFileInformation swallowed. In both cases the entry is still
                                // listed once, as a whole.
                                if (fileInformationsFromEntry.Count == 0)
                                {
                                    fileInformations.Add(new WorldServerFileInformation(Path.GetFileName(entry.Name), Path.GetFileName(entry.Name), fileExaminer.IsSDLXLIFF));
                                    continue;
                                }

                                fileInformations.AddRange(fileInformationsFromEntry);
                            }

                            return fileInformations;
                        }
                        else
                        {
                            var fileExaminer = new WorldServerFileExaminer(filePath, false);
                            // break leaves the switch, so a rejected plain file ends at the final
                            // return of an empty list.
                            if (!fileExaminer.IsValidWorldServerFile)
                                break;

                            var result = new List<WorldServerFileInformation>();

                            bool isEmpty;
                            using (var fileStream = fileSystem.File.OpenRead(filePath))
                            {
                                isEmpty = XmlHelper.IsEmptyFile(fileStream);
                            }

                            if (isEmpty)
                            {
                                result.Add(new WorldServerFileInformation(Path.GetFileName(filePath), Path.GetFileName(filePath), fileExaminer.IsSDLXLIFF));
                            }
                            else
                            {
                                // The file is opened a second time because IsEmptyFile has already
                                // read through the first stream.
                                using (var fileStream = fileSystem.File.OpenRead(filePath))
                                using (XmlTextReader reader = new XmlTextReader(fileStream))
                                {
                                    var fileInformations = getFileInformation(reader, Path.GetFileName(filePath), fileExaminer.IsSDLXLIFF);
                                    if (fileInformations.Count == 0)
                                    {
                                        result.Add(new WorldServerFileInformation(Path.GetFileName(filePath), Path.GetFileName(filePath), fileExaminer.IsSDLXLIFF));
                                    }
                                    else
                                    {
                                        result.AddRange(fileInformations);
                                    }
                                }
                            }

                            return result;
                        }
                    }
                case DocumentSplitMode.DoNotSplit:
                    {
                        // No content is read in this mode, so empty or malformed entries are
                        // listed like any other accepted entry.
                        if (zipped)
                        {
                            var fileInformations = new List<WorldServerFileInformation>();
                            using var fileStream = fileSystem.File.OpenRead(filePath);
                            using ZipFile fileZip = new(fileStream);
                            foreach (ZipEntry entry in fileZip)
                            {
                                if (entry.IsFile)
                                {
                                    var fileExaminer = new WorldServerFileExaminer(entry.Name, zipped);
                                    if (fileExaminer.IsValidWorldServerFile)
                                    {
                                        fileInformations.Add(new WorldServerFileInformation(Path.GetFileName(entry.Name), Path.GetFileName(entry.Name), fileExaminer.IsSDLXLIFF));
                                    }
                                }
                            }

                            return fileInformations;
                        }
                        else
                        {
                            // Plain files are not handled in DoNotSplit mode, and the result is
                            // null rather than an empty list.
                            return null;
                        }
                    }
                default:
                    throw new Exception("Invalid split mode value!");
            }

            // Reached only through the break for a rejected plain file in the split branch.
            return new List<WorldServerFileInformation>();
        }

        /// <summary>
        /// Reads every node of the document and adds one descriptor per element whose local name is
        /// file, in any namespace and at any depth, numbered 1, 2, 3 in document order. A file
        /// element without an original attribute gets a null name. Any exception while reading
        /// throws away the descriptors already found and returns an empty list, which the caller
        /// turns into a single whole-file descriptor.
        /// </summary>
        private static List<WorldServerFileInformation> getFileInformation(XmlTextReader reader, string zipEntryName, bool isSDLXLIFF)
        {
            List<WorldServerFileInformation> wsfis = new List<WorldServerFileInformation>();
            int fileIndex = 1;

            // Set before the first Read so that a DOCTYPE in the input is skipped instead of being
            // processed as a DTD.
            reader.DtdProcessing = DtdProcessing.Ignore;

            try
            {
                while (!reader.EOF)
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "file")
                    {
                        string origname = null;

                        // MoveToAttribute leaves the reader on the attribute node. The next Read
                        // then continues with the node that follows the element.
                        if (reader.MoveToAttribute("original"))
                        {
                            origname = removeInvalidChars(reader.Value);
                        }

                        wsfis.Add(new WorldServerFileInformation(Path.GetFileName(zipEntryName), fileIndex, origname, isSDLXLIFF));

                        fileIndex++;
                    }
                }
            }
            catch
            {
                return new List<WorldServerFileInformation>();
            }

            return wsfis;
        }

        /// <summary>
        /// Keeps the characters of orignameValue in their order and drops each one found in
        /// Path.GetInvalidPathChars, whose contents depend on the platform. On Windows, "a|b.xml"
        /// becomes "ab.xml". An empty value gives an empty string.
        /// </summary>
        private static string removeInvalidChars(string orignameValue)
        {
            // Fetched on every call, and this array is searched linearly for each character of the
            // input.
            var invalidChars = Path.GetInvalidPathChars();
            var builder = new System.Text.StringBuilder();

            foreach (char c in orignameValue)
            {
                if (!Enumerable.Contains(invalidChars, c))
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }
    }
}
