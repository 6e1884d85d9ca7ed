/*
 * Merges exported section files back into a package at targetFilePath. UniteExports sets up a
 * working folder either from the existing target, so repeated calls layer their sections onto
 * earlier output, or from doc.mrd in the first document's skeleton folder. overWriteFiles then
 * pairs files[i] with configs[i] and either swaps a whole file or calls overWriteFileTag. That
 * method streams the original into a scratch copy under ws, replacing the file element at the
 * section's ordinal with the one writeFileTagFromPartialFile reads from the export. The scratch
 * folder is removed and the result is zipped, or the single file moved, to the target.
 */
using RentaZo.DocConverters.SDLXLIFF;
using RentaZo.DocConverters.XLIFF;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Utils;

namespace RentaZo.DocConverters.WorldServer.Common
{
	public class PackageExporter
	{
		/// <summary>
		/// Scratch subfolder of the working folder: overWriteFileTag writes its rewritten copy
		/// there before moving it back, and UniteExports deletes it before packing. It has the same
		/// value as PackageImportHandler.WorldServerDirName.
		/// </summary>
		private const string worldServerDir = "ws";

	    /// <summary>
	    /// configs[0] alone decides whether the target is a zip package or a single XML file, and
	    /// its SourceFileName names that file. files and configs must be non-empty and in the same
	    /// order. Both branches run the same steps and differ only in how the working folder is
	    /// filled and how the result is written.
	    /// </summary>
	    public static void UniteExports(string targetFilePath, List<ExportUnitBase.Document> files, List<CommonWorldServerConverterConfiguration> configs)
		{
            var fileSystem = DocConverterFileSystem.Default;

			if (configs[0].Zipped)
			{
				string tokenWSFolder;
				using (TempPathHelper.GetTempFolderForScope(out tokenWSFolder))
				{
					// A target from an earlier call is unpacked so the sections it already holds
					// are kept, and then deleted so the new archive can take its path.
					if (fileSystem.File.Exists(targetFilePath))
					{
						// Any extraction failure is replaced by one localized message; the
						// original exception is not attached.
						try
						{
							ZipIOHelper.ExtractFile(targetFilePath, tokenWSFolder);
						}
						catch
						{
							throw new Exception(RentaZoResourceManager.Instance.GetString("XLIFFConverter.XlzCouldNotBeExtracted"));
						}

						// overWriteFileTag needs this scratch folder; CreateDirectory also
						// succeeds when the archive already contained it.
						fileSystem.Directory.CreateDirectory(Path.Combine(tokenWSFolder, worldServerDir));

						fileSystem.File.Delete((targetFilePath));
					}
					else
					{
						try
						{
							// With no earlier output, the working folder starts from the doc.mrd
							// archive that PackSkeletonDirIntoMrd built from the pack folder at
							// import time, taken from the first document's skeleton folder.
							ZipIOHelper.ExtractFile(Path.Combine(files[0].SkeletonStorageDir, "doc.mrd"), tokenWSFolder);
						}
						catch
						{
							throw new Exception(RentaZoResourceManager.Instance.GetString("XLIFFConverter.XlzCouldNotBeExtracted"));
						}
						fileSystem.Directory.CreateDirectory(Path.Combine(tokenWSFolder, worldServerDir));
					}

					overWriteFiles(files, configs, tokenWSFolder, fileSystem);

					// Removing the scratch folder keeps it out of the archive. A failed delete is
					// ignored, and packing goes on with the folder included.
					if (Path.Combine(tokenWSFolder, worldServerDir) != null)
					{
						try
						{
							fileSystem.Directory.Delete(Path.Combine(tokenWSFolder, worldServerDir), true);
						}
						catch
						{
						}
					}

					IOHelper.EnsureDirExists(Path.GetDirectoryName(targetFilePath));
					// The whole working folder, holding the original package files with the
					// replaced sections, becomes the new target archive.
					ZipIOHelper.CompressDirectory(tokenWSFolder, targetFilePath);
				}
			}
			else
			{
				string tokenWSFolder;
				using (TempPathHelper.GetTempFolderForScope(out tokenWSFolder))
				{
					if (fileSystem.File.Exists(targetFilePath))
					{
						// In single-file mode the target is the XML file itself. It is copied in
						// under configs[0]'s SourceFileName, the path overWriteFiles and
						// overWriteFileTag use, and then removed from the target path.
						fileSystem.File.Copy(targetFilePath, tokenWSFolder + Path.DirectorySeparatorChar + configs[0].FileInfo.SourceFileName, true);
						fileSystem.Directory.CreateDirectory(Path.Combine(tokenWSFolder, worldServerDir));

						fileSystem.File.Delete((targetFilePath));
					}
					else
					{
						try
						{
							// This is the same starting point as in the zipped case; the file
							// named after configs[0] is expected at the top of the extracted
							// archive.
							ZipIOHelper.ExtractFile(Path.Combine(files[0].SkeletonStorageDir, "doc.mrd"), tokenWSFolder);
						}
						catch
						{
							throw new Exception(RentaZoResourceManager.Instance.GetString("XLIFFConverter.XlzCouldNotBeExtracted"));
						}
						fileSystem.Directory.CreateDirectory(Path.Combine(tokenWSFolder, worldServerDir));
					}

					overWriteFiles(files, configs, tokenWSFolder, fileSystem);

					if (Path.Combine(tokenWSFolder, worldServerDir) != null)
					{
						try
						{
							fileSystem.Directory.Delete(Path.Combine(tokenWSFolder, worldServerDir), true);
						}
						catch
						{
						}
					}

					IOHelper.EnsureDirExists(Path.GetDirectoryName(targetFilePath));
					// Only that one file leaves the working folder; anything else extracted from
					// doc.mrd is not carried to the target.
					fileSystem.File.Move(tokenWSFolder + Path.DirectorySeparatorChar + configs[0].FileInfo.SourceFileName, targetFilePath);
				}
			}
		}

        /// <summary>
        /// Overwrite the original split file with the corresponding result file, or if no cross-file tokens were used, just copy it.
        /// </summary>
        private static void overWriteFiles(List<ExportUnitBase.Document> files, List<CommonWorldServerConverterConfiguration> configs, string tmpFolderPath, IFileSystem fileSystem)
        {
            // files[i] and configs[i] describe the same document, so configs needs at least as
            // many entries as files, in the same order. In the whole-file case each export at
            // ExportPath is moved away and so consumed.
            for (int i = 0; i < files.Count; i++)
            {
                string result = files[i].ExportPath;
                CommonWorldServerConverterConfiguration config = configs[i];

                // For SDLXLIFF results, DoNotSplit also forces whole-file replacement; for other
                // XLIFF results SplitDocuments is not looked at.
                if (config.FileInfo.IsSDLXLIFF)
                {
                    bool fileIsEmpty = false;
                    using (var stream = fileSystem.File.OpenRead(result))
                    {
                        fileIsEmpty = XmlHelper.IsEmptyFile(stream);
                    }

                    // Whole-file case: TagNumber 0 marks an unsplit file (see
                    // PackageImportHandler.GetSkeletDir), so the export stands for the entire
                    // original. Delete comes first because Move does not overwrite an existing
                    // file.
                    if (config.SplitDocuments == DocumentSplitMode.DoNotSplit || fileIsEmpty || configs[i].FileInfo.TagNumber == 0)
                    {
                        fileSystem.File.Delete(Path.Combine(tmpFolderPath, config.FileInfo.SourceFileName));
                        fileSystem.File.Move(result, Path.Combine(tmpFolderPath, config.FileInfo.SourceFileName));
                    }
                    else
                    {
                        // Split case: only the file element numbered TagNumber in the original is
                        // exchanged, and the other sections stay as the working copy already has
                        // them.
                        overWriteFileTag(result, config, tmpFolderPath, fileSystem, true);
                    }
                }
                else
                {
                    bool fileIsEmpty = false;
                    using (var stream = fileSystem.File.OpenRead(result))
                    {
                        fileIsEmpty = XmlHelper.IsEmptyFile(stream);
                    }

                    if (fileIsEmpty || configs[i].FileInfo.TagNumber == 0)
                    {
                        fileSystem.File.Delete(Path.Combine(tmpFolderPath, config.FileInfo.SourceFileName));
                        fileSystem.File.Move(result, Path.Combine(tmpFolderPath, config.FileInfo.SourceFileName));
                    }
                    else
                    {
                        overWriteFileTag(result, config, tmpFolderPath, fileSystem, false);
                    }
                }
            }
        }

        /// <summary>
        /// Example: with TagNumber 2 and an original holding three file elements, the first is
        /// copied, the second is dropped with the partial export's file element written in its
        /// place, and the third is copied. The comment definition elements and doc-info are routed
        /// through the comment uniter instead of being copied directly. The original is replaced
        /// only after the whole pass succeeds.
        /// </summary>
        private static void overWriteFileTag(string exportedPartialFile, CommonWorldServerConverterConfiguration configuration, string tmpFolderPath, IFileSystem fileSystem, bool isSdlXliff = false)
        {
            string origFile = Path.Combine(tmpFolderPath, configuration.FileInfo.SourceFileName);
            string tempFile = Path.Combine(tmpFolderPath, worldServerDir, configuration.FileInfo.SourceFileName);

            // The uniter gets the original, the partial export and the tag number. The loop below
            // hands it every file start tag, the cmt-defs and cmt-meta-defs elements and doc-info.
            var commentUniter = new SDLXLIFFCommentUniterForWorldServer(isSdlXliff, origFile, configuration.FileInfo.TagNumber, exportedPartialFile);
            int fileTagNumber = 0;
            bool hasHitFileTag = false;
            // Set when a uniter call has already advanced the reader, so the next iteration
            // handles the current node instead of reading past it; it is cleared on every pass.
            bool hasReadNode = false;

            #region xlz overwriting
            using (var fileStream = fileSystem.File.OpenRead(origFile))
            using (var xmlFile = new XmlTextReader(fileStream))
            using (var outFileStream = fileSystem.File.Create(tempFile))
            using (var xmlResult = new XmlTextWriter(outFileStream, xmlFile.Encoding))
            {
                // With no resolver, the reader does not fetch external DTDs or entities the file
                // refers to.
                xmlFile.XmlResolver = null;
                while (!xmlFile.EOF)
                {
                    if (!hasReadNode)
                    {
                        xmlFile.Read();
                    }
                    hasReadNode = false;

                    // Each file start tag, inside or outside the replaced section, goes to the
                    // uniter and raises the counter, so fileTagNumber is the 1-based ordinal of
                    // the current file element.
                    if (xmlFile.NodeType == XmlNodeType.Element && xmlFile.LocalName == "file")
                    {
                        commentUniter.HandleDocConfigBeforeFileTag(xmlFile, xmlResult);
                        fileTagNumber++;
                        hasHitFileTag = true;

                        // Here comes the tag!
                        if (configuration.FileInfo.TagNumber == fileTagNumber)
                        {
                            // The replacement is written here, before the switch below; the switch
                            // then drops the original start tag because the section is now active.
                            writeFileTagFromPartialFile(exportedPartialFile, xmlResult);
                        }
                    }

	                switch (xmlFile.NodeType)
                    {
                        case XmlNodeType.Element:
                            #region XmlNodeType.Element

                            switch (xmlFile.LocalName)
                            {
                                case "cmt-defs":
                                    // hasReadNode makes the loop skip its next Read, so
                                    // UpdateCommentCatalog is expected to leave the reader on the
                                    // node after this element; the same holds for the meta
                                    // catalog. Both elements are handled even inside the replaced
                                    // section.
                                    commentUniter.UpdateCommentCatalog(xmlFile, xmlResult);
                                    hasReadNode = true;
                                    break;
                                case "cmt-meta-defs":
                                    commentUniter.UpdateCommentMetaCatalog(xmlFile, xmlResult);
                                    hasReadNode = true;
                                    break;
                                case "doc-info":
                                    // doc-info is written in every case. For a non-empty element
                                    // only the start tag is written here, and the EndElement case
                                    // closes it.
                                    xmlResult.WriteStartElement(xmlFile.Name);
                                    xmlResult.WriteAttributes(xmlFile, false);

                                    if (!xmlFile.IsEmptyElement)
                                    {
                                        break;
                                    }

                                    // An empty doc-info yields no end tag node, so the uniter's
                                    // additions and the closing tag are written right here.
                                    commentUniter.HandleCommentsForEmptyDocInfo(xmlFile, xmlResult);

                                    xmlResult.WriteEndElement();
                                    break;
                                default:
                                    // Copy unless inside the replaced section, which is when
                                    // hasHitFileTag is set and the counter equals TagNumber; this
                                    // drops the file start tag too. The node cases below use the
                                    // same test, except doc-info, processing instructions and
                                    // declarations.
                                    if (!hasHitFileTag || hasHitFileTag && configuration.FileInfo.TagNumber != fileTagNumber)
                                    {
                                        xmlResult.WriteStartElement(xmlFile.Name);
                                        xmlResult.WriteAttributes(xmlFile, false);

                                        if (xmlFile.IsEmptyElement)
                                        {
                                            xmlResult.WriteEndElement();
                                        }
                                    }
                                    break;
                            }
                            #endregion
                            break;
                        case XmlNodeType.EndElement:
                            #region XmlNodeType.EndElement

                            string localName = xmlFile.LocalName;
                            if (localName == "doc-info")
                            {

                                // The uniter may add content before doc-info is closed; this end
                                // tag is written even inside the replaced section.
                                commentUniter.HandleCommentBeforeClosingDocInfo(xmlFile, xmlResult);

                                xmlResult.WriteEndElement();
                            }
                            else if (!hasHitFileTag || hasHitFileTag && configuration.FileInfo.TagNumber != fileTagNumber)
                            {
                                xmlResult.WriteEndElement();
                            }

                            #endregion
                            break;
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            #region Whitespaces and Significant Whitespaces

                            if (!hasHitFileTag || hasHitFileTag && configuration.FileInfo.TagNumber != fileTagNumber)
                            {
                                xmlResult.WriteWhitespace(xmlFile.Value);
                            }

                            #endregion
                            break;

                        case XmlNodeType.Text:
                            #region Text

                            if (!hasHitFileTag || hasHitFileTag && configuration.FileInfo.TagNumber != fileTagNumber)
                            {
                                xmlResult.WriteString(xmlFile.Value);
                            }

                            #endregion
                            break;
                        // Processing instructions and declarations are not filtered by section.
                        // Any such nodes inside the replaced section are still copied, next to the
                        // section content from the partial file.
                        case XmlNodeType.CDATA:
                            if (!hasHitFileTag || hasHitFileTag && configuration.FileInfo.TagNumber != fileTagNumber)
                            {
                                xmlResult.WriteCData(xmlFile.Value);
                            }
                            break;
                        case XmlNodeType.EntityReference:
                            #region EntityReference

                            if (!hasHitFileTag || hasHitFileTag && configuration.FileInfo.TagNumber != fileTagNumber)
                            {
                                // The entity name is taken through GetProcessingSpecificName,
                                // which returns the local name for the namespaces it accepts.
                                xmlResult.WriteEntityRef(PackageImportHandler.GetProcessingSpecificName(xmlFile));
                            }

                            #endregion
                            break;
                        case XmlNodeType.ProcessingInstruction:
                        case XmlNodeType.XmlDeclaration:
                            #region XmlDeclaration

                            xmlResult.WriteProcessingInstruction(xmlFile.Name, xmlFile.Value);

                            #endregion
                            break;
                        case XmlNodeType.Comment:
                            #region Comments

                            if (!hasHitFileTag || hasHitFileTag && configuration.FileInfo.TagNumber != fileTagNumber)
                            {
                                xmlResult.WriteComment(xmlFile.Value);
                            }

                            #endregion
                            break;
                        case XmlNodeType.DocumentType:
                            #region DocumentType

                            // Only the doctype's name and its PUBLIC and SYSTEM identifiers are
                            // passed on; subset stays null. MoveToElement takes the reader back
                            // from the attribute to the doctype node.
                            string name = null;
                            string publicId = null;
                            string systemId = null;
                            string subset = null;

                            name = xmlFile.Name;
                            if (xmlFile.MoveToAttribute("PUBLIC"))
                            {
                                publicId = xmlFile.Value;
                            }

                            if (xmlFile.MoveToAttribute("SYSTEM"))
                            {
                                systemId = xmlFile.Value;
                            }

                            xmlFile.MoveToElement();

                            xmlResult.WriteDocType(name, publicId, systemId, subset);

                            #endregion
                            break;
                        case XmlNodeType.None:
                            break;
                        default:
                            // Any other node type aborts with an exception. The using blocks close
                            // both streams, and the original stays in place because the swap below
                            // is not reached.
                            throw new Exception("Unexpected node type.");
                    }

                    // The file end tag, or an empty file tag, closes the section, so nodes after
                    // it are copied again. This runs after the switch so that the end tag itself
                    // was still dropped.
                    if (xmlFile.NodeType == XmlNodeType.EndElement && xmlFile.LocalName == "file" ||
                        xmlFile.NodeType == XmlNodeType.Element && xmlFile.LocalName == "file" && xmlFile.IsEmptyElement)
                    {
                        hasHitFileTag = false;
                    }
                }
            }

            // The scratch copy is swapped in for the original; Delete comes first because Move
            // does not overwrite.
            fileSystem.File.Delete(origFile);
            fileSystem.File.Move(tempFile, origFile);
            #endregion
        }

        // The file tag from the partial file will be written in the ws tmp output file.
        private static void writeFileTagFromPartialFile(string exportedPartialFile, XmlWriter writer)
        {
            // Copies every file element of the partial export, with all it contains, to writer at
            // its current position, and nothing outside file elements; if there are several file
            // elements, all are written. The export is opened through the default file system
            // rather than the one given to overWriteFileTag.
            var fileSystem = DocConverterFileSystem.Default;

            bool hasHitFileTag = false;

            #region Partial xlz file reading

            using (var fileStream = fileSystem.File.OpenRead(exportedPartialFile))
            using (var stream = new StreamReader(fileStream))
            using (var xmlFile = new XmlTextReader(stream))
            {
                xmlFile.XmlResolver = null;
                while (!xmlFile.EOF)
                {
                    xmlFile.Read();

                    // Set on each file start tag, so the start tag itself is copied; the check
                    // after the switch clears it once the end tag has been written.
                    if (xmlFile.NodeType == XmlNodeType.Element && xmlFile.LocalName == "file")
                    {
                        hasHitFileTag = true;
                    }

                    switch (xmlFile.NodeType)
                    {
                        case XmlNodeType.Element:
                            #region XmlNodeType.Element

                            if (hasHitFileTag)
                            {
                                writer.WriteStartElement(xmlFile.Name);
                                writer.WriteAttributes(xmlFile, false);

                                if (xmlFile.IsEmptyElement)
                                {
                                    writer.WriteEndElement();
                                }
                            }

                            #endregion
                            break;
                        case XmlNodeType.EndElement:
                            #region XmlNodeType.EndElement

                            if (hasHitFileTag)
                            {
                                writer.WriteEndElement();
                            }

                            #endregion
                            break;
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            #region Whitespaces

                            if (hasHitFileTag)
                            {
                                writer.WriteWhitespace(xmlFile.Value);
                            }

                            #endregion
                            break;
                        case XmlNodeType.Text:
                            #region Text

                            if (hasHitFileTag)
                            {
                                writer.WriteString(xmlFile.Value);
                            }

                            #endregion
                            break;
                        case XmlNodeType.CDATA:
                            if (hasHitFileTag)
                            {
                                writer.WriteCData(xmlFile.Value);
                            }
                            break;
                        case XmlNodeType.Comment:
                            #region Comments

                            if (hasHitFileTag)
                            {
                                writer.WriteComment(xmlFile.Value);
                            }

                            #endregion
                            break;
                        case XmlNodeType.EntityReference:
                            #region EntityReference

                            if (hasHitFileTag)
                            {
                                writer.WriteEntityRef(PackageImportHandler.GetProcessingSpecificName(xmlFile));

                            }

                            #endregion
                            break;
                        case XmlNodeType.None:
                            break;
                        // Processing instructions, doctype and declarations are skipped even
                        // inside a file element.
                        case XmlNodeType.ProcessingInstruction:
                        case XmlNodeType.DocumentType:
                        case XmlNodeType.XmlDeclaration:
                            break;
                        default:
                            throw new Exception("Unexpected node type.");
                    }
                    if (xmlFile.NodeType == XmlNodeType.EndElement && xmlFile.LocalName == "file" ||
                        xmlFile.NodeType == XmlNodeType.Element && xmlFile.LocalName == "file" && xmlFile.IsEmptyElement)
                    {
                        hasHitFileTag = false;
                    }
                }
            }
            #endregion
        }
    }
}
