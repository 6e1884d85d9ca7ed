/*
 * Reads an MXLIFF XML file node by node and copies nearly every node into a skeleton file, while
 * the content of each group element goes to MXLIFFGroupProcessor, which writes to a separate
 * transunits.xml and returns translatable sections. CDATA and the file and in-ctx-preview-skel
 * tags are also reported to a PreviewCreator. GenerateResultFromContent is the entry point: it
 * runs ReadContent, saves the preview information, and then builds the import result from the
 * collected sections and a fixed tag definition. Label counters pass from one group to the next,
 * and each group also raises a running count. While reading, progress is reported as half of the
 * stream position, and it is set to 50 once reading ends.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MXLIFF;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.MXLIFF
{
    /// <summary>
    /// Stateless static helpers; all import state lives in locals of ReadContent and in the
    /// PreviewCreator passed between methods.
    /// </summary>
    public static class MXLIFFImporter
    {
        #region Private importer helpers

        /// <summary>
        /// Appends the non-null sections of every group to the caller's list and leaves skeleton
        /// and trans-unit files in SkeletonStorageDir. A group without an id, or an id or level
        /// that is not an integer, throws and ends the import.
        /// </summary>
        private static void ReadContent(PreviewCreator previewCreator, ParagraphBasedImportOptions pbio, MXLIFFConfiguration configuration, List<TranslatableSection> sections, IFileSystem fileSystem)
        {
            // Label counters are handed to each group and replaced from that group's last result.
            // imageCount counts group elements, and level is replaced by each xliff tag's level
            // attribute.
            var currentPartLabel = 1;
            var currentLabelNumber = 0;
            var imageCount = 0;
            var level = 1;
            var pathToInputFile = pbio.FilePath;
            using (var fs = fileSystem.File.OpenRead(pathToInputFile))
            using (var reader = new XmlTextReader(fs) { XmlResolver = null })
            {
                //Helper array where we save the original translatable xml structure and it's already existing previews
                var skeletonPath = Path.Combine(pbio.SkeletonStorageDir, "doc.mrd");
                var transUnitsStorePath = Path.Combine(pbio.SkeletonStorageDir, "transunits.xml");
                using (var skeletonFileStream = fileSystem.File.Create(skeletonPath))
                using (var skeletonWriter = new XmlTextWriter(skeletonFileStream, reader.Encoding))
                using (var transUnitsFileStream = fileSystem.File.Create(transUnitsStorePath))
                using (var transUnitsWriter = new XmlTextWriter(transUnitsFileStream, reader.Encoding))
                {
                    // When true, the next pass handles the node the reader is already on instead
                    // of reading a new one. Only a non-empty group leaves it true, so whatever
                    // node HandleGroupTag stops on is processed next rather than skipped.
                    var noRead = false;
                    var readSuccessful = reader.Read();
                    while (readSuccessful)
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.CDATA:
                                noRead = false;
                                // CDATA is copied to the skeleton and also sent to the preview
                                // creator, so both hold the same text.
                                skeletonWriter.WriteCData(reader.Value);
                                previewCreator.HandleInCtxPreviewSkel(reader.Value);
                                break;

                            case XmlNodeType.Element:
                                switch (reader.LocalName)
                                {
                                    // in the original document there can be multiple xliff and file elements
                                    // for simplification we are storing only one xliff element, we use the level
                                    // attribute of the last one
                                    case "xliff":
                                        noRead = false;
                                        // Each xliff tag updates level and opens a trans-units
                                        // root in the second file. That root carries the two
                                        // namespace declarations, so copied trans-units keep their
                                        // prefixes.
                                        level = HandleXliffTag(reader, skeletonWriter);
                                        transUnitsWriter.WriteStartElement("trans-units");
                                        transUnitsWriter.WriteAttributeString("xmlns:m", "http://www.memsource.com/mxlf/2.0");
                                        transUnitsWriter.WriteAttributeString("xmlns", "urn:oasis:names:tc:xliff:document:1.2");
                                        transUnitsWriter.WriteRaw("\n");
                                        break;

                                    case "file":
                                        noRead = false;
                                        //save the original file tag
                                        MXLIFFConverterHelper.WriteOpenElement(reader, skeletonWriter, true, null);
                                        // Tells the preview creator that a new file section
                                        // begins, after the tag itself has been copied.
                                        previewCreator.NewFileTagStarted();
                                        break;

                                    case "in-ctx-preview-skel":
                                        noRead = false;
                                        //save the original tag
                                        MXLIFFConverterHelper.WriteOpenElement(reader, skeletonWriter, true, null);
                                        previewCreator.OpenInCtxPreviewSkelEncountered();
                                        break;

                                    case "group":
                                        noRead = true;
                                        var id = 0;
                                        // MoveToElement returns the reader from the id attribute
                                        // to the element, so IsEmptyElement and the group
                                        // processor see the element itself.
                                        if (reader.MoveToAttribute("id"))
                                        {
                                            id = int.Parse(reader.Value);
                                            reader.MoveToElement();
                                        }
                                        else
                                        {
                                            throw new Exception("Group tag without id attribute.");
                                        }

                                        // An empty group has no content to process. Resetting
                                        // noRead lets the loop read past it, and imageCount is
                                        // still raised.
                                        if (reader.IsEmptyElement)
                                        {
                                            noRead = false;
                                        }
                                        else
                                        {
                                            // The counters are passed as values, so changes made
                                            // inside the processor come back only through the
                                            // returned results.
                                            GroupProcessingOptions options = new GroupProcessingOptions(reader, skeletonWriter, transUnitsWriter,
                                                        previewCreator, configuration,
                                                        imageCount, currentLabelNumber, id,
                                                        currentPartLabel, level);

                                            var transUnitProcessingResults = MXLIFFGroupProcessor.HandleGroupTag(options);

                                            // A null or empty result list leaves both label
                                            // counters unchanged for the next group.
                                            if (transUnitProcessingResults != null && transUnitProcessingResults.Count != 0)
                                            {
                                                //to the outer scope we can't forward all the generated TranslatableSections
                                                //since only some of them have actual values (the others are null)
                                                foreach (var r in transUnitProcessingResults)
                                                {
                                                    if (r.Section != null)
                                                    {
                                                        sections.Add(r.Section);
                                                    }
                                                }

                                                // The last result carries the counters forward. For
                                                // example, if a group returns three results and the
                                                // last has CurrentLabelNumber 7, the next group
                                                // starts from 7.
                                                currentLabelNumber = transUnitProcessingResults[transUnitProcessingResults.Count - 1].CurrentLabelNumber;
                                                currentPartLabel = transUnitProcessingResults[transUnitProcessingResults.Count - 1].CurrentPartLabel;
                                            }
                                        }

                                        // Counts every group element, empty or not, and the next
                                        // group receives the new value.
                                        imageCount++;

                                        // set progress to less than 50%, final progress will be done during translatable section generation
                                        pbio.ProgressListener.CurrentProgress = GetProgressInStream(fs) / 2;
                                        break;

                                    default: // write back the original tag simple
                                        noRead = false;
                                        // Any other element is copied to the skeleton unchanged
                                        // through the shared helper.
                                        MXLIFFConverterHelper.WriteOpenElement(reader, skeletonWriter, true, null);
                                        break;
                                }
                                break;
                            case XmlNodeType.Whitespace:
                            case XmlNodeType.SignificantWhitespace:
                                noRead = false;
                                // Whitespace is kept so the skeleton reproduces the original
                                // layout between nodes.
                                skeletonWriter.WriteWhitespace(reader.Value);
                                break;

                            case XmlNodeType.Text:
                                noRead = false;
                                skeletonWriter.WriteString(reader.Value);
                                break;

                            case XmlNodeType.XmlDeclaration:
                                noRead = false;
                                // The declaration goes to both files, followed by a newline in the
                                // trans-unit file, so that file starts like a normal XML document.
                                skeletonWriter.WriteProcessingInstruction(reader.Name, reader.Value);
                                transUnitsWriter.WriteProcessingInstruction(reader.Name, reader.Value);
                                transUnitsWriter.WriteRaw("\n");
                                break;

                            case XmlNodeType.EndElement:
                                noRead = false;
                                // Closes the most recent open element in the skeleton, so every
                                // end tag depends on a matching start having been written there
                                // earlier.
                                skeletonWriter.WriteFullEndElement();

                                switch (reader.LocalName)
                                {
                                    case "in-ctx-preview-skel":
                                        // we close the InCtx Preview skel
                                        previewCreator.CloseInCtxPreviewSkelEncountered();
                                        break;
                                }
                                break;

                            default: // write back the original tag simple
                                noRead = false;
                                // Every other node type, such as comments or processing
                                // instructions, goes through the same copy helper as elements.
                                MXLIFFConverterHelper.WriteOpenElement(reader, skeletonWriter, true, null);
                                break;
                        }
                        if (!noRead)
                        {
                            readSuccessful = reader.Read();
                        }
                    }
                    // Closes the trans-units root opened at the xliff tag, before the writers are
                    // disposed.
                    transUnitsWriter.WriteEndElement();
                }
                // Runs after both writers are closed and while the input is still open, and
                // flushes the remaining preview content.
                previewCreator.WriteTheRestOfTheCdataInThePreviewFile();
            }
        }

        #endregion Private importer helpers


        #region Public API for importer

        /// <summary>
        /// The import runs in this order: read and split the file, save inline tag preview data,
        /// set progress to 50, then build and return the result with its tag definition and preview
        /// status.
        /// </summary>
        public static ParagraphBasedImportResult GenerateResultFromContent(ParagraphBasedImportOptions pbio, MXLIFFConfiguration configuration)
        {
            var fileSystem = DocConverterFileSystem.Default;
            var previewCreator = new PreviewCreator(pbio.PreviewStorageDir);
            var sections = new List<TranslatableSection>();
            ReadContent(previewCreator, pbio, configuration, sections, fileSystem);
            previewCreator.SaveInlineTagPreviewInfos();

            // set progress to 50%
            pbio.ProgressListener.CurrentProgress = 50;

            // Sections is a new list that copies the collected sections, so the result does not
            // share the list ReadContent filled.
            var result = new ParagraphBasedImportResult
            {
                Sections = new List<TranslatableSection>(sections),
                ConfigAfterImport = configuration
            };

            // The j tag is defined with an empty attribute list.
            var tagElements = new List<TagDefinitionElement>();
            tagElements.Add(new TagDefinitionElement("j", TagDefinitionElement.RequiredType.Normal, new List<TagDefinitionAttribute>()));

            List<TagDefinitionAttribute> attributes = new List<TagDefinitionAttribute>()
            {
                new TagDefinitionAttribute("mid", filtered: false, required: true, translatable: false),
                new TagDefinitionAttribute("marknr", filtered: false, required: true, translatable: false),
                new TagDefinitionAttribute("val", filtered: false, required: true, translatable: false)
            };
            // First mark form: mid, marknr and val, all three required.
            tagElements.Add(new TagDefinitionElement("mark", TagDefinitionElement.RequiredType.Normal, attributes));

            // Second mark form: mid and marknr only, with no val.
            attributes = new List<TagDefinitionAttribute>()
            {
                new TagDefinitionAttribute("mid", false, true, false),
                new TagDefinitionAttribute("marknr", false, true, false)
            };
            tagElements.Add(new TagDefinitionElement("mark", TagDefinitionElement.RequiredType.Normal, attributes));

            // The formatting, super/subscript and XML command flags come straight from the
            // configuration that is also returned as ConfigAfterImport.
            var tagDefinition = new RentaZo.CoreStructures.TagDefinition(tagElements, configuration.SupportsBasicFormating,
                configuration.SupportsSuperSubScript, configuration.SupportsXmlCommands);

            result.TagDefinition = tagDefinition;
            // The warning goes through the progress listener, and the preview status is written
            // onto the result before it is returned.
            previewCreator.ShowBilingualNotSupportedWarning(pbio.ProgressListener);
            previewCreator.SetPreviewStatusOnImportResult(result);
            return result;
        }

        #endregion Public API for importer

        #region Importer private helpers

        /// <summary>
        /// Multiplying by 100 before dividing keeps the integer division from dropping to zero. For
        /// example, position 3 of 8 gives 300 / 8 = 37. A stream with Length 0 would throw
        /// DivideByZeroException.
        /// </summary>
        private static int GetProgressInStream(Stream stream)
        {
            //compute the percentage of bytes in the stream (i.e. the index of the current byte relative to the last)
            return (int)((stream.Position * 100) / stream.Length);
        }

        /// <summary>
        /// Handles the xliff tag
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="writer"></param>
        /// <returns>The xliff tag's level attribute</returns>
        private static int HandleXliffTag(XmlTextReader xmlReader, XmlTextWriter writer)
        {
            // Stays 1 when the tag has no level attribute. A level value that is not an integer
            // makes int.Parse throw.
            var result = 1;
            while (xmlReader.MoveToNextAttribute())
            {
                switch (xmlReader.LocalName)
                {
                    case "level":
                        result = int.Parse(xmlReader.Value);
                        break;
                }
            }
            // The attribute loop leaves the reader on the last attribute. Moving back to the
            // element lets the helper copy the xliff tag with all its attributes.
            xmlReader.MoveToElement();
            MXLIFFConverterHelper.WriteOpenElement(xmlReader, writer, true, null);
            return result;
        }

        #endregion Importer private helpers

    }
}
