/*
 * Prepares a package for import and packs its skeleton afterwards, working in a per-document
 * common storage folder. GetFilePath fills the pack subfolder once, by unzipping or copying the
 * original. createFiles then writes one file per section into ws, named after the source file plus
 * its tag number and keeping only that section's file element. The pack folder's existence marks
 * this as done, so later calls for other sections reuse it. PackSkeletonDirIntoMrd and
 * PackRowChangeDetectionFileIntoMrd build the doc.mrd archive that PackageExporter later extracts,
 * and TryGetLanguagesFromFile reads languages from the XLIFF files in a zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.SDLXLIFF;
using RentaZo.DocConverters.XLIFF;
using RentaZo.Utils.Zip;
using System.IO.Abstractions;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;

namespace RentaZo.DocConverters.WorldServer.Common
{
    public class PackageImportHandler
    {
        /// <summary>
        /// The constant dir for the original(split or not) WorldServer file.
        /// </summary>
        public const string WorldServerDirName = "ws";

        /// <summary>
        /// The constant dir for the wsmx file, if the user selected wsmx packages, or for the archived or split xliff or sdlxliff file. Not zipped.
        /// </summary>
        public const string PackageDirName = "pack";

        /// <summary>
        /// Extracted skeleton path, where in case of cross-file tokens we will split the original files and overwrite them.
        /// </summary>
        public const string SkeletDirName = "skl";

        /// <summary>
        /// Example: SourceFileName doc.xlf with TagNumber 3 gives skl/doc3 under
        /// commonStorageFolder, and TagNumber 0 gives skl/doc0. The folder is created when missing,
        /// and its path is returned.
        /// </summary>
        public static string GetSkeletDir(WorldServerFileInformation fileInfo, string commonStorageFolder)
        {
            var fileSystem = DocConverterFileSystem.Default;

            // 0 is for non-zipped or non-split condition, when there are more than 10 archived or splitted files,
            // this will handle the right dir creation too.
            string skeletPath = Path.Combine(commonStorageFolder, SkeletDirName, (Path.GetFileNameWithoutExtension(fileInfo.SourceFileName) + fileInfo.TagNumber));
            fileSystem.Directory.CreateDirectory(skeletPath);

            return skeletPath;
        }

        /// <summary>
        /// When zipped or split, every call returns ws/&lt;name&gt;&lt;tag&gt;&lt;ext&gt; for
        /// commonConfig's section; for example, a.xlf with TagNumber 2 gives ws/a2.xlf. It throws
        /// when createFiles did not produce that file. Otherwise origFile is copied into pack and
        /// returned unchanged, so the import reads the original directly.
        /// </summary>
        public static string GetFilePath(CommonWorldServerConverterConfiguration commonConfig, string origFile, string commonStorageFolder)
        {
            var fileSystem = DocConverterFileSystem.Default;

            string outputFilePath = "";
            string packageDirPath = Path.Combine(commonStorageFolder, PackageDirName);
            string worldServerDirPath = Path.Combine(commonStorageFolder, WorldServerDirName);

            if (commonConfig.Zipped || commonConfig.SplitDocuments == DocumentSplitMode.Split)
            {
                // A missing pack folder means the storage folder is not prepared yet; once the
                // folder exists, the unpack and split are skipped.
                if (!fileSystem.Directory.Exists(packageDirPath))
                {
                    if (commonConfig.Zipped)
                    {
                        try
                        {
                            // The zip's contents land directly in pack, where createFiles looks
                            // for each SourceFileName.
                            ZipIOHelper.ExtractFile(origFile, packageDirPath);
                        }
                        catch
                        {
                            // The extraction error is replaced by one localized message.
                            throw new Exception(RentaZoResourceManager.Instance.GetString("XLIFFConverter.XlzCouldNotBeExtracted"));
                        }
                    }
                    else
                    {
                        fileSystem.Directory.CreateDirectory(packageDirPath);
                        // createFile later opens each section's source as pack/SourceFileName.
                        fileSystem.File.Copy(origFile, Path.Combine(packageDirPath, fileSystem.Path.GetFileName(origFile)), true);
                    }

                    createFiles(origFile, commonStorageFolder, commonConfig.Zipped, commonConfig.SplitDocuments, fileSystem);
                }

                outputFilePath = Path.Combine(worldServerDirPath,
                    Path.GetFileNameWithoutExtension(commonConfig.FileInfo.SourceFileName) +
                    commonConfig.FileInfo.TagNumber + Path.GetExtension(commonConfig.FileInfo.SourceFileName));

                if (fileSystem.File.Exists(outputFilePath))
                {
                    return outputFilePath;
                }
            }
            else
            {
                // Plain file: this copy in pack is what PackSkeletonDirIntoMrd later archives into
                // doc.mrd.
                fileSystem.Directory.CreateDirectory(Path.Combine(commonStorageFolder, PackageDirName));
                fileSystem.File.Copy(origFile, Path.Combine(packageDirPath, fileSystem.Path.GetFileName(origFile)), true);
                return origFile;
            }

            throw new Exception("Archived or split file was not found!");
        }

        /// <summary>
        /// Extracts filepath as a zip into a temp folder and reads every .sdlxliff and .xlf file in
        /// any subfolder, ignoring extension case. sourceLang ends as the last non-empty source
        /// language found. Any exception, for example when filepath cannot be extracted, is
        /// swallowed, and what was collected so far is returned.
        /// </summary>
        public static void TryGetLanguagesFromFile(string filepath, out string sourceLang, out string[] targetLangs)
        {
            sourceLang = null;
            // Case-insensitive set: en-US and EN-us from two files count once, keeping the
            // spelling seen first.
            var targetLangList = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                //extract to temp
                var fileSystem = DocConverterFileSystem.Default;
                string tempFolder;

                using (TempPathHelper.GetTempFolderForScope(out tempFolder))
                {
                    ZipIOHelper.ExtractFile(filepath, tempFolder);

                    var xliffFilesInFolder = fileSystem.Directory.EnumerateFiles(tempFolder, "*.*", SearchOption.AllDirectories)
                        .Where(f => (Path.GetExtension(f)?.Equals(".sdlxliff", StringComparison.OrdinalIgnoreCase) ?? false)
                                  || (Path.GetExtension(f)?.Equals(".xlf", StringComparison.OrdinalIgnoreCase) ?? false));

                    foreach (var target in xliffFilesInFolder)
                    {
                        string tempSrcLang = null;
                        string tempTrgLang = null;
                        if ((Path.GetExtension(target) ?? "").Equals(".sdlxliff", StringComparison.OrdinalIgnoreCase))
                        {
                            //read first target lang
                            SDLXLIFFConverter.TryGetLanguagesFromFile(target, out tempSrcLang, out tempTrgLang);
                        }
                        else if ((Path.GetExtension(target) ?? "").Equals(".xlf", StringComparison.OrdinalIgnoreCase))
                        {
                            XLIFFConverter.TryGetLanguagesFromFile(target, out tempSrcLang, out tempTrgLang);
                        }

                        if (!string.IsNullOrEmpty(tempSrcLang))
                        {
                            sourceLang = tempSrcLang;
                        }
                        if (!string.IsNullOrEmpty(tempTrgLang))
                        {
                            targetLangList.Add(tempTrgLang);
                        }
                    }
                }
            }
            catch { }

            // targetLangs is never null; it is empty when nothing was found or the extraction
            // failed.
            targetLangs = targetLangList.ToArray();
        }

        /// <summary>
        /// Creates the files in the "ws" folder, after setting up the temp directories we use to work with.
        /// </summary>
        private static void createFiles(string origFile, string commonStorageFolder, bool zipped, DocumentSplitMode splitDocuments, IFileSystem fileSystem)
        {
            // There is one entry per section to create, and each TagNumber selects which file
            // element its output keeps.
            List<WorldServerFileInformation> filesInfo = WorldServerPackageImportHandler.GetInformationFromSourceFile(origFile, zipped, splitDocuments);

            string filesStorageDir = Path.Combine(commonStorageFolder, WorldServerDirName);
            fileSystem.Directory.CreateDirectory(filesStorageDir);

            string archivedFilesDir = Path.Combine(commonStorageFolder, PackageDirName);

            List<string> trgFilePaths = new List<string>(fileSystem.Directory.GetFiles(archivedFilesDir));
            // TMX and TBX files at the top level of pack are deleted, so PackSkeletonDirIntoMrd
            // does not archive them into doc.mrd; subfolders are not searched.
            for (int i = trgFilePaths.Count - 1; i >= 0; i--)
            {
                string extUp = fileSystem.Path.GetExtension(trgFilePaths[i]).ToUpperInvariant();
                if (extUp == ".TMX" || extUp == ".TBX")
                {
                    fileSystem.File.Delete(trgFilePaths[i]);
                    continue;
                }
            }

            for (int i = 0; i < filesInfo.Count; i++)
            {
                // Each section's source is opened as pack/SourceFileName, and its output is
                // written to ws.
                createFile(filesInfo[i], Path.Combine(archivedFilesDir, filesInfo[i].SourceFileName), filesStorageDir, fileSystem);
            }
        }

        /// <summary>
        /// Example: TagNumber 2 on an archived file with three file elements keeps the root, the
        /// nodes outside file elements and only the second file element; TagNumber 0 copies the
        /// file whole. PackageExporter.overWriteFileTag later puts the translated section back at
        /// the same ordinal.
        /// </summary>
        private static void createFile(WorldServerFileInformation fileInfo, string archivedFile, string filesStorageDir, IFileSystem fileSystem)
        {
            int fileTagNumber = 0;
            bool hasHitFileTag = false;

            string newFilePath = Path.Combine(filesStorageDir, Path.GetFileNameWithoutExtension(fileInfo.SourceFileName) + fileInfo.TagNumber + Path.GetExtension(fileInfo.SourceFileName));

            if (fileInfo.TagNumber == 0)
            {
                fileSystem.File.Copy(archivedFile, newFilePath, true);
                return;
            }
            // The declared encoding, if found, decodes the input and encodes the output. Otherwise
            // the input is read as UTF-8 and the writer gets null, which XmlTextWriter writes as
            // UTF-8 without an encoding attribute.
            Encoding encodingUsed = DetectFileEncoding(archivedFile, fileSystem);
            #region Archived file reading

            using (var fileStream = fileSystem.File.OpenRead(archivedFile))
            using (var stream = new StreamReader(fileStream, encodingUsed ?? Encoding.UTF8))
            using (var xmlFile = new XmlTextReader(stream))
            using (var outFileStream = fileSystem.File.Create(newFilePath))
            using (var xmlResult = new XmlTextWriter(outFileStream, encodingUsed))
            {
                // With no resolver, no external DTD or entity the file refers to is fetched.
                xmlFile.XmlResolver = null;
                bool hasReadNode = false;
                while (!xmlFile.EOF)
                {
                    // hasReadNode is set after WriteNode, which has already moved the reader on;
                    // the pending node is then processed once without another Read.
                    if (!hasReadNode)
                    {
                        xmlFile.Read();
                    }
                    else
                    {
                        hasReadNode = false;
                    }


                    if (xmlFile.NodeType == XmlNodeType.Element && xmlFile.LocalName == "file")
                    {
                        // fileTagNumber counts every file element, so it is the 1-based ordinal
                        // compared with TagNumber.
                        fileTagNumber++;
                        hasHitFileTag = true;
                    }

                    switch (xmlFile.NodeType)
                    {
                        case XmlNodeType.Element:
                            #region XmlNodeType.Element
                            
                            // Keep nodes outside file elements and everything in the selected one,
                            // including its start tag, since the counter was just raised. The node
                            // cases below share this test, except declarations, processing
                            // instructions and the doctype.
                            if (!hasHitFileTag || (hasHitFileTag && fileInfo.TagNumber == fileTagNumber))
                            {
                                xmlResult.WriteStartElement(xmlFile.Name);
                                xmlResult.WriteAttributes(xmlFile, false);

                                if (xmlFile.IsEmptyElement)
                                {
                                    xmlResult.WriteEndElement();
                                }
                        }
                            #endregion
                            break;
                        case XmlNodeType.EndElement:
                            #region XmlNodeType.EndElement

                            if (!hasHitFileTag || (hasHitFileTag && fileInfo.TagNumber == fileTagNumber))
                            {
                                xmlResult.WriteEndElement();
                            }
                            break;
                            #endregion
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            #region Whitespaces and Significant Whitespaces

                            if (!hasHitFileTag || (hasHitFileTag && fileInfo.TagNumber == fileTagNumber))
                            {
                                xmlResult.WriteWhitespace(xmlFile.Value);
                            }

                        #endregion
                            break;
                        case XmlNodeType.Text:
                            #region Text

                            if (!hasHitFileTag || (hasHitFileTag && fileInfo.TagNumber == fileTagNumber))
                            {
                                xmlResult.WriteString(xmlFile.Value);
                            }

                        #endregion
                            break;
                        case XmlNodeType.CDATA:
                            #region CData

                            if (!hasHitFileTag || (hasHitFileTag && fileInfo.TagNumber == fileTagNumber))
                            {
                                xmlResult.WriteCData(xmlFile.Value);
                            }
                        #endregion

                            break;
                        case XmlNodeType.EntityReference:
                            #region EntityReference

                            if (!hasHitFileTag || (hasHitFileTag && fileInfo.TagNumber == fileTagNumber))
                            {
                                xmlResult.WriteEntityRef(GetProcessingSpecificName(xmlFile));
                            }

                        #endregion
                            break;
                        case XmlNodeType.ProcessingInstruction:
                        case XmlNodeType.XmlDeclaration:
                            #region XmlDeclaration

                            // Declarations and processing instructions are written wherever they
                            // occur, also inside dropped file elements.
                            xmlResult.WriteProcessingInstruction(xmlFile.Name, xmlFile.Value);

                            #endregion
                            break;
                        case XmlNodeType.Comment:
                            #region Comments

                            if (!hasHitFileTag || (hasHitFileTag && fileInfo.TagNumber == fileTagNumber))
                            {
                                xmlResult.WriteComment(xmlFile.Value);
                            }

                        #endregion
                            break;
                        case XmlNodeType.DocumentType:
                            #region DocumentType

							// WriteNode copies the whole doctype, internal subset included, and
							// leaves the reader on the next node.
							xmlResult.WriteNode(xmlFile, true);
							hasReadNode = true;
                        #endregion
                            break;
                        case XmlNodeType.None:
                            break;
                        default:
                            // Any other node type aborts with an exception and leaves a partly
                            // written output file.
                            throw new Exception("Unexpected node type.");
                    }

                    // The end tag, or an empty file tag, closes the file element, so nodes after
                    // it are kept again.
                    if (xmlFile.NodeType == XmlNodeType.EndElement && xmlFile.LocalName == "file" ||
                        xmlFile.NodeType == XmlNodeType.Element && xmlFile.LocalName == "file" && xmlFile.IsEmptyElement)
                    {
                        hasHitFileTag = false;
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Returns the Encoding named in the XML declaration, or null when there is no declaration,
        /// no encoding attribute, a name Encoding.GetEncoding does not know, or a read error before
        /// the declaration. Only leading whitespace is skipped: the scan stops at the first node
        /// that is neither whitespace nor a declaration.
        /// </summary>
        private static Encoding DetectFileEncoding(string archivedFile, IFileSystem fileSystem)
        {
            Encoding encodingUsed = null;

            using (var fileStream = fileSystem.File.OpenRead(archivedFile))
            using (var stream = new StreamReader(fileStream))
            using (var xmlFile = new XmlTextReader(stream))
            {
                xmlFile.XmlResolver = null;
                try
                {
                    // reading the xml declaration if any (throws an exception instead of returning false if xml declaration not found)
                    xmlFile.Read();

                    while (((xmlFile.NodeType == XmlNodeType.None) || (xmlFile.NodeType == XmlNodeType.SignificantWhitespace) || (xmlFile.NodeType == XmlNodeType.Whitespace) || (xmlFile.NodeType == XmlNodeType.XmlDeclaration)) && !(xmlFile.EOF))
                    {
                        if (xmlFile.NodeType == XmlNodeType.XmlDeclaration)
                        {
                            // The declaration's pseudo-attributes are exposed as attributes, so a
                            // missing encoding attribute ends the scan with null.
                            if (!xmlFile.MoveToAttribute("encoding"))
                            {
                                break;
                            }

                            try
                            {
                                encodingUsed = Encoding.GetEncoding(xmlFile.Value);
                                break;
                            }
                            catch { break; } // Invalid encoding - treat as if no encoding had been specified
                        }
                        xmlFile.Read();
                    }
                }
                catch
                {}
                return encodingUsed;
            }
        }

        /// <summary>
        /// Returns the reader's local name when its namespace is empty, starts with the XLIFF
        /// document URN or equals the transitional XLIFF 1.2 schema URI. It also does so for local
        /// name cxt-defs in the one other namespace listed; because &amp;&amp; binds tighter than
        /// ||, local name cxts qualifies in any namespace. Otherwise a fixed sentence is returned.
        /// Both copy loops pass the result to WriteEntityRef for entity reference nodes.
        /// </summary>
        internal static string GetProcessingSpecificName(XmlTextReader orig)
        {
            if (string.IsNullOrEmpty(orig.NamespaceURI)
                || orig.NamespaceURI.IndexOf("urn:oasis:names:tc:xliff:document") == 0
                || orig.NamespaceURI == "http://docs.oasis-open.org/xliff/v1.2/cs02/xliff-core-1.2-transitional.xsd"
                || ((orig.NamespaceURI == "http://sdl.com/FileTypes/SdlXliff/1.0") && orig.LocalName == "cxt-defs"
                    || orig.LocalName == "cxts"))
            {
                return orig.LocalName;
            }

            return "Something that will never fulfill any decesion condition.";
        }

        /// <summary>
        /// Compresses multiple file containing directories to an archived file.
        /// </summary>
        public static void PackSkeletonDirIntoMrd(string tempSkeletonDir, string origSkeletonDir, string commonStorageFolder)
        {
            // commonStorageFolder must already hold content, such as the pack folder GetFilePath
            // fills. The skeleton's contents are copied into pack/ws, and the whole pack folder is
            // compressed into origSkeletonDir/doc.mrd, replacing an earlier archive. pack/ws is
            // then removed so pack holds only the package files again.
            // PackageExporter.UniteExports extracts this archive as the starting point of an
            // export.
            var fileSystem = DocConverterFileSystem.Default;

            if (IOHelper.IsDirectoryEmpty(commonStorageFolder))
            {
                throw new Exception("Common storage folder empty!");
            }

            string tempPackageDir = fileSystem.Path.Combine(commonStorageFolder, PackageDirName, WorldServerDirName);
            fileSystem.Directory.CreateDirectory(tempPackageDir);
            IOHelper.CopyContentOfFolder(tempSkeletonDir, tempPackageDir, false);

            if (fileSystem.File.Exists(Path.Combine(origSkeletonDir, "doc.mrd")))
            {
                fileSystem.File.Delete(Path.Combine(origSkeletonDir, "doc.mrd"));
            }
            ZipIOHelper.CompressDirectory(fileSystem.Path.Combine(commonStorageFolder, PackageDirName), Path.Combine(origSkeletonDir, "doc.mrd"));
            fileSystem.Directory.Delete(tempPackageDir, true);
        }

        /// <summary>
        /// Adds the row data XML file from the temp skeleton folder to the existing doc.mrd as an
        /// entry under ws, updating the archive in place; nothing happens when that file is
        /// missing. doc.mrd must already exist, since FileMode.Open throws otherwise, so this runs
        /// after PackSkeletonDirIntoMrd.
        /// </summary>
        public static void PackRowChangeDetectionFileIntoMrd(string tempSkeletonDir, string origSkeletonDir, string commonStorageFolder)
        {
            var fileSystem = DocConverterFileSystem.Default;

            if (fileSystem.File.Exists(Path.Combine(tempSkeletonDir, "worldserverrowdata.xml")))
            {
                using (var destinationStream = fileSystem.File.Open(Path.Combine(origSkeletonDir, "doc.mrd"), FileMode.Open, FileAccess.ReadWrite))
                {
                    // SharpZipLib batches changes: BeginUpdate opens the batch and CommitUpdate
                    // writes it through destinationStream.
                    var zip = new ZipFile(destinationStream);
                    zip.BeginUpdate();

                    using (var sourceStream = fileSystem.File.OpenRead(Path.Combine(tempSkeletonDir, "worldserverrowdata.xml")))
                    {
                        var customStaticDataSource = new CustomStaticDataSource(sourceStream);
                        zip.Add(customStaticDataSource, Path.Combine(WorldServerDirName, "worldserverrowdata.xml"));
                        // Committing inside the inner using keeps sourceStream open while the
                        // entry data is read from it.
                        zip.CommitUpdate();
                        zip.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Hands an already open stream to ZipFile.Add. The constructor rewinds it so the whole
        /// file is written. GetSource returns that same stream and never disposes it, leaving that
        /// to the caller's using block.
        /// </summary>
        private class CustomStaticDataSource : IStaticDataSource
        {
            private readonly Stream stream;

            public CustomStaticDataSource(Stream stream)
            {
                this.stream = stream;
                this.stream.Position = 0;
            }

            public Stream GetSource()
            {
                return stream;
            }
        }
    }
}
