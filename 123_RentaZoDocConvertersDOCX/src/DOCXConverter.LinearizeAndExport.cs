/*
 * Linearizes the structure tags in the extracted Word parts and then exports translated segments
 * back into a document. CollectAndLinearize repeats collect and linearize passes over the main
 * document, headers and footers until no file length changes, then runs one replacement pass that
 * also covers comments, notes, charts, diagrams and optionally numbering. RunPreExportChecks
 * removes catalog tags whose ids are not in their structure catalog. ExportDocument then settles
 * track changes, checks hyperlink tag balance and writes the result through a fresh framework into
 * a temporary folder before copying it to the target. Shared fields such as the catalogs, the
 * processing phase and the linearization counters link these steps.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;

using RentaZo.Languages;
using RentaZo.Server.Api.DocConverters.Model;

namespace RentaZo.DocConverters.DOCX
{
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
    {

        #region Helper Methods
        /// <summary>
        /// Each pass processes files with the root element named in ProcessFile, registering each
        /// file with the swap scope opened for that pass. The loop runs until a full
        /// collect-and-linearize iteration leaves every tracked file's length on disk unchanged,
        /// and only then runs the replacement pass.
        /// </summary>
        private void CollectAndLinearize(string documentXml, List<string> lstTransFiles, List<string> headerfiles, List<string> footerfiles)
        {
            // Last seen length of each tracked file, indexed over lstTransFiles, then headerfiles,
            // then footerfiles.
            List<long> initialSizesOfLinearizableFiles = new List<long>();
            bool loopingContinues = true;

            // Exits only when one iteration changes no file length; each iteration increments
            // linearizationDepth.
            while (loopingContinues)
            {
                //first go - collect linearized structure tags
                currentLinearizationLevel = 0;
                // Resetting the level and state each iteration makes every collection pass start
                // at level zero, outside any linearizable tag.
                linearizationState = LinearizationState.OutsideLinearizableTag;
                processingPhase = ProcessingPhase.ContentLinearization_Collecting;

                using (SwapScope swapScope = framework.GetSwapScope())
                {
                    // The main document is processed only if it is among the files to translate;
                    // headers and footers are always processed.
                    if (lstTransFiles.Contains(documentXml))
                    {
                        framework.ProcessFile(documentXml, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", progressHandler);
                        swapScope.AddFile(documentXml);
                    }

                    foreach (string file in headerfiles)
                    {
                        framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", progressHandler);
                        swapScope.AddFile(file);
                    }
                    foreach (string file in footerfiles)
                    {
                        framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", progressHandler);
                        swapScope.AddFile(file);
                    }

                    // Comments, endnotes, footnotes, charts, diagram data and numbering are
                    // collected only on the first iteration, while linearizationDepth is still
                    // zero.
                    if (this.linearizationDepth == 0)
                    {
                        //First run: Process comments.xml, charts.xml and endnotes.xml to collect inline tag information.


                        if (lstTransFiles.Contains("word" + System.IO.Path.DirectorySeparatorChar + "comments.xml"))
                        {
                            framework.ProcessFile("word" + System.IO.Path.DirectorySeparatorChar + "comments.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:comments", progressHandler);
                            swapScope.AddFile("word" + System.IO.Path.DirectorySeparatorChar + "comments.xml");
                        }

                        if (lstTransFiles.Contains("word" + System.IO.Path.DirectorySeparatorChar + "endnotes.xml"))
                        {
                            framework.ProcessFile("word" + System.IO.Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", progressHandler);
                            swapScope.AddFile("word" + System.IO.Path.DirectorySeparatorChar + "endnotes.xml");
                        }
                        
                        if (lstTransFiles.Contains("word" + System.IO.Path.DirectorySeparatorChar + "footnotes.xml"))
                        {
                            framework.ProcessFile("word" + System.IO.Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", progressHandler);
                            swapScope.AddFile("word" + System.IO.Path.DirectorySeparatorChar + "footnotes.xml");
                        }
                        

                        foreach (string file in lstTransFiles)
                        {
                            // Matches any file whose path contains word/charts/chart, using the
                            // platform separator.
                            if (file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "charts" + System.IO.Path.DirectorySeparatorChar + "chart"))
                            {
                                // Paths containing "chartEx" are processed under the namespace
                                // that GetChartNSURI returns for true, others under the one it
                                // returns for false.
                                bool chartEx = file.Contains("chartEx");
                                framework.ProcessFile(file, GetChartNSURI(chartEx) + ":" + "chartSpace", progressHandler);
                                swapScope.AddFile(file);
                            }
                        }

                        foreach (string file in lstTransFiles)
                        {
                            if (file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "diagrams" + System.IO.Path.DirectorySeparatorChar + "data"))
                            {
                                framework.ProcessFile(file, "http://schemas.openxmlformats.org/drawingml/2006/diagram:dataModel", progressHandler);
                                swapScope.AddFile(file);
                            }
                        }

                        // numbering.xml takes part only when numbering formats are imported
                        // inline.
                        if (this.configuration.NumberingFormatImportType == DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline)
                        {
                            foreach (var file in lstTransFiles)
                            {
                                if (file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "numbering.xml"))
                                {
                                    framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:numbering", progressHandler);
                                    swapScope.AddFile(file);
                                }
                            }
                        }
                    }
                }
                //end of first go

                processingPhase = ProcessingPhase.ContentLinearization_Linearizing;

                //second go - linearize
                using (SwapScope swapScope = framework.GetSwapScope())
                {
                    if (lstTransFiles.Contains(documentXml))
                    {
                        framework.ProcessFile(documentXml, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", progressHandler);
                        swapScope.AddFile(documentXml);
                    }

                    foreach (string file in headerfiles)
                    {
                        framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", progressHandler);
                        swapScope.AddFile(file);
                    }
                    foreach (string file in footerfiles)
                    {
                        framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", progressHandler);
                        swapScope.AddFile(file);
                    }
                }
                //end of second go

                int count = lstTransFiles.Count + headerfiles.Count + footerfiles.Count;

                // On the first iteration the length list is filled with zeros, so any file that is
                // not empty counts as changed and forces at least one more iteration.
                if (this.linearizationDepth == 0)
                {
                    for (int i = 0; i < count; i++)
                        initialSizesOfLinearizableFiles.Add(0);
                }

                //has the length of the files chaged?
                loopingContinues = false;
                // Example: with 5 translatable files, 2 headers and 1 footer, count is 8; index 6
                // reads headerfiles[1] and index 7 reads footerfiles[0], all from the framework's
                // temporary folder.
                for (int i = 0; i < count; i++)
                {
                    IFileInfo fileInfo;
                    if (i < lstTransFiles.Count)
                        fileInfo = this.FileSystem.FileInfo.New(System.IO.Path.Combine(framework.TemporaryFolder, lstTransFiles[i]));
                    else if (i < lstTransFiles.Count + headerfiles.Count)
                        fileInfo = this.FileSystem.FileInfo.New(System.IO.Path.Combine(framework.TemporaryFolder, headerfiles[i - lstTransFiles.Count]));
                    else
                        fileInfo = this.FileSystem.FileInfo.New(System.IO.Path.Combine(framework.TemporaryFolder, footerfiles[i - lstTransFiles.Count - headerfiles.Count]));

                    // A changed length is stored, and the loop runs again to compare against the
                    // new value.
                    if (fileInfo.Length != initialSizesOfLinearizableFiles[i])
                    {
                        initialSizesOfLinearizableFiles[i] = fileInfo.Length;
                        loopingContinues = true;
                    }
                }

                linearizationDepth++;
            }

            //linearization - replacement
            processingPhase = ProcessingPhase.ContentLinearization_Replacement;
            // The replacement pass covers the same parts as the first collection pass, in the same
            // order.
            using (SwapScope swapScope = framework.GetSwapScope())
            {
                if (lstTransFiles.Contains(documentXml))
                {
                    framework.ProcessFile(documentXml, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", progressHandler);
                    swapScope.AddFile(documentXml);
                }

                foreach (string file in headerfiles)
                {
                    framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", progressHandler);
                    swapScope.AddFile(file);
                }
                foreach (string file in footerfiles)
                {
                    framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", progressHandler);
                    swapScope.AddFile(file);
                }

                // Comments, endnotes and footnotes are reprocessed only when their element
                // collections hold entries.
                if (lstTransFiles.Contains("word" + System.IO.Path.DirectorySeparatorChar + "comments.xml") && this.comments.Elements.Count > 0)
                {
                    framework.ProcessFile("word" + System.IO.Path.DirectorySeparatorChar + "comments.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:comments", progressHandler);
                    swapScope.AddFile("word" + System.IO.Path.DirectorySeparatorChar + "comments.xml");
                }

                if (lstTransFiles.Contains("word" + System.IO.Path.DirectorySeparatorChar + "endnotes.xml") && this.endnotes.Elements.Count > 0)
                {
                    framework.ProcessFile("word" + System.IO.Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", progressHandler);
                    swapScope.AddFile("word" + System.IO.Path.DirectorySeparatorChar + "endnotes.xml");
                }

                if (lstTransFiles.Contains("word" + System.IO.Path.DirectorySeparatorChar + "footnotes.xml") && this.footnotes.Elements.Count > 0)
                {
                    framework.ProcessFile("word" + System.IO.Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", progressHandler);
                    swapScope.AddFile("word" + System.IO.Path.DirectorySeparatorChar + "footnotes.xml");
                }

                foreach (string file in lstTransFiles)
                {
                    if (file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "charts" + System.IO.Path.DirectorySeparatorChar + "chart"))
                    {
                        bool chartEx = file.Contains("chartEx");
                        framework.ProcessFile(file, GetChartNSURI(chartEx) + ":" + "chartSpace", progressHandler);
                        swapScope.AddFile(file);
                    }
                }

                foreach (string file in lstTransFiles)
                {
                    if (file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "diagrams" + System.IO.Path.DirectorySeparatorChar + "data"))
                    {
                        framework.ProcessFile(file, "http://schemas.openxmlformats.org/drawingml/2006/diagram:dataModel", progressHandler);
                        swapScope.AddFile(file);
                    }
                }
                if (this.configuration.NumberingFormatImportType == DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline)
                {
                    foreach (var file in lstTransFiles)
                    {
                        if (file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "numbering.xml"))
                        {
                            framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:numbering", progressHandler);
                            swapScope.AddFile(file);
                        }
                    }
                }
            }
            //end linearization - replacement

            //AlternateContents element should be removed as it does not store translatable, only untranslatable contents. On the other hand, we want to keep translated surroundings.
            //Pictures containing only Smart Art should be linearized to keep information about smartart elements canged manually.

            if ((alternateContents.Elements.Count != 0))
            {
                // After replacement the alternate-content collection must be empty; anything left
                // in it makes the method throw.
                throw new Exception("AlternateContent linearization failed somehow.");

            }
            // The picture collection must likewise be empty once replacement has finished.
            if ((pictures.Elements.Count != 0))
            {
                throw new Exception("Picture linearization failed somehow.");

            }
        }

        /// <summary>
        /// Returns a new array in which the first path containing word/mmq-numbering.xml is moved
        /// to the end, keeping the others in order; for [a, word/mmq-numbering.xml, b] the result
        /// is [a, b, word/mmq-numbering.xml]. The input array is not modified.
        /// </summary>
        public string[] SortFiles(string[] fis)
        {
            var fisList = fis.ToList();

            for (int i = 0; i < fisList.Count; i++)
            {
                var s = fisList[i];
                if (s.Contains("word" + System.IO.Path.DirectorySeparatorChar + "mmq-numbering.xml"))
                {
                    fisList.RemoveAt(i);
                    fisList.Add(s);
                    // Only the first match is moved; further matches stay in place.
                    break;
                }
            }

            return fisList.ToArray();
        }

        #endregion Helper Methods

        /// <summary> Called before document export (which is after the translation). Here we may decide to cancel
        /// an export, if some unwanted / unharmonized structures are found in the translations. </summary>
        public void RunPreExportChecks(ExSegmentCollection segmentedText)
        {
            // Each helper or catalog is loaded only if it is not loaded already, so repeated calls
            // reuse the same state.
            UpdateDocumentXmlFilename();

            if (!catalogsLoaded)
            {
                LoadStructureCatalgos();
                catalogsLoaded = true;
            }

            if (!moveTrackChangeHelper.IsLoaded)
            {
                moveTrackChangeHelper.LoadMoveTrackChangesStore(framework);
            }

            // Move track changes are checked against the segments only when the store holds any.
            if (moveTrackChangeHelper.AnyMoveTrackChangesInStore)
            {
                moveTrackChangeHelper.VerifyMoveTrackChangesInSegments(segmentedText, rows, configuration.TrackChangesExportType,
                    docExportInfo.ExportExtraInfo.TrackChangesExportType);
            }

            if (!nameSpaceCatalog.IsLoaded)
            {
                nameSpaceCatalog.LoadFromFile(framework);
            }

            // Every ITag is matched by name to one structure catalog and removed when its id is
            // missing from that catalog.
            for (int i = 0; i < segmentedText.Count; i++)
            {
                ExSegment segment = segmentedText[i];
                // Tags are walked from last to first so that RemoveAt(j) does not shift the tags
                // that are still to be visited.
                for (int j = segment.Tags.Count - 1; j >= 0; j--)
                {
                    var tag = segment.Tags[j];
                    if (tag is ExITag)
                    {
                        var iTag = tag as ExITag;
                        var catalog = default(StructureCatalog);
                        // The first matching branch wins; "mq:nt" tags are mapped by their "type"
                        // attribute, with "excl-ext", "excl" and "hidden" selecting the
                        // excluded-external, excluded-internal and hidden catalogs.
                        if (iTag.Name == scCustomXmlCatalog.Name)
                            catalog = scCustomXmlCatalog;
                        else if (iTag.Name == scDrawingCatalog.Name)
                            catalog = scDrawingCatalog;
                        else if (iTag.Name == scExcludedExternalCatalog.Name || (iTag.Name == "mq:nt" && iTag.Attributes.Count(a => a.Name == "type" && a.Value == "excl-ext") > 0))
                        //This is for XLIFF 2.0.
                            catalog = scExcludedExternalCatalog;
                        else if (iTag.Name == scExcludedInternalCatalog.Name || (iTag.Name == "mq:nt" && iTag.Attributes.Count(a => a.Name == "type" && a.Value == "excl") > 0))
                            //This is for XLIFF 2.0.
                            catalog = scExcludedInternalCatalog;
                        else if (iTag.Name == scFldCharCatalog.Name && iTag.Type != ExITagType.Close && !(iTag.Attributes.Length == 1 && iTag.Attributes[0].Name == "val"))
                            catalog = scFldCharCatalog;
                        else if (iTag.Name == scHiddenCatalog.Name || (iTag.Name == "mq:nt" && iTag.Attributes.Count(a => a.Name == "type" && a.Value == "hidden") > 0))
                        //This is for XLIFF 2.0.
                            catalog = scHiddenCatalog;
                        else if (iTag.Name == scInstrTextCatalog.Name)
                            catalog = scInstrTextCatalog;
                        else if (iTag.Name == scDelInstrTextCatalog.Name)
                            catalog = scDelInstrTextCatalog;
                        else if (iTag.Name == scObjectCatalog.Name)
                            catalog = scObjectCatalog;
                        else if (iTag.Name == scOMathCatalog.Name)
                            catalog = scOMathCatalog;
                        else if (iTag.Name == scOMathParaCatalog.Name)
                            catalog = scOMathParaCatalog;
                        else if (iTag.Name == scRPrCatalog.Name)
                            catalog = scRPrCatalog;
                        else if (iTag.Name == scRubyCatalog.Name)
                            catalog = scRubyCatalog;

                        // Tags that match no catalog are kept unchanged.
                        if (catalog != null)
                        {
                            string id = null;
                            // If several "id" attributes are present, the last one is used.
                            foreach (var attr in iTag.Attributes)
                            {
                                if (attr.Name == "id") { id = attr.Value; }
                            }

                            if (catalog.GetStructure(id) == null)
                            {
                                string msg = RentaZoResourceManager.Instance.GetString("DOCXConverter.InvalidCatalogEntry");
                                // The message shows the tag with its id and the one-based segment
                                // number, so segment index 0 is reported as 1.
                                msg = string.Format(msg, "<" + iTag.Name + " id=\"" + id + "\"/>", (i + 1).ToString());
                                AddMessageToProgressDlg(msg, true);
                                segment.Tags.RemoveAt(j);
                            }
                        }
                    }
                }
            }

            // With inline numbering import, ids are collected from the mmq-document file and every
            // mmq-header and mmq-footer file found under word.
            if (this.configuration.NumberingFormatImportType == DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline)
            {
                var files = framework.GetXmlFilesFromDir("word");
                this.numberingCatalog.CollectInlineNumberingTransUnitIds(System.IO.Path.Combine(framework.TemporaryFolder,
                    ChangeDocumentName("word" + System.IO.Path.DirectorySeparatorChar + "mmq-document.xml")));
                var headerfiles = files.Where(file => file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "mmq-header"));
                foreach (var file in headerfiles)
                {
                    this.numberingCatalog.CollectInlineNumberingTransUnitIds(file);
                }
                var footerfiles = files.Where(file => file.Contains("word" + System.IO.Path.DirectorySeparatorChar + "mmq-footer"));
                foreach (var file in footerfiles)
                {
                    this.numberingCatalog.CollectInlineNumberingTransUnitIds(file);
                }
            }

        }

        /// <summary> Called to do the actual export. All work is performed in here.
        /// <param name="docExportInfo"> Information for further element - link path/value, comment author
        /// </param>
        public override void ExportDocument(ExSegmentCollection segmentedText,
            ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
        {
            // The whole export runs inside a try block whose XmlException handler logs a pairing
            // message instead of rethrowing, so the caller sees a normal return.
            try
            {
                // Drawings reject track changes only when global options apply and the export info
                // asks for rejection.
                bool rejectTrackChanges = configuration.TrackChangesExportType == OpenXMLTrackChangesExportType.GlobalOptions
                    && docExportInfo.ExportExtraInfo.TrackChangesExportType == DocumentExportInfo.TrackChangesExport.Reject;

                // These helpers and the numbering catalog are recreated on every export, so
                // nothing is carried over from an earlier run.
                drawingMLHelper = new DrawingMLHelper(docExportInfo.LanguagePair, rejectTrackChanges, false);

                this.skipRangeHelper = new SkipRangeHelper();
                this.relationshipContainer = new RelationshipContainer();

                this.numberingCatalog = new NumberingCatalog();

                // Hyperlinks can only appear in one segment. Although the Hyperlink target can be something obscure which is 0 [fixed], or empty (these are OK), it is not allowed to  span more than one segment.
                // This also applies to skipped segments. Skic has to be handled by the DocConverterFramework.
                int exactHlnkCounter = 0;

                // Whether the loop was broken or the tags were not balanced.
                bool brokenOrUnbalancedTags = false;

                // For each segment the track changes are settled first, then its hyperlink tags
                // are counted.
                for (int i = 0; i < segmentedText.Count; i++)
                {
                    // Final mode, or global options set to accept, accepts changes; global options
                    // set to reject rejects them; any other case drops fnt and ent tags inside
                    // deletions and accepts changes only for structural and hlnk tags.
                    if (configuration.TrackChangesExportType == OpenXMLTrackChangesExportType.Final || (configuration.TrackChangesExportType == OpenXMLTrackChangesExportType.GlobalOptions && docExportInfo.ExportExtraInfo.TrackChangesExportType == DocumentExportInfo.TrackChangesExport.Accept))
                    {
                        segmentedText[i].AcceptTrackChanges(status == null ? null : status[i]);
                    }
                    else if(configuration.TrackChangesExportType == OpenXMLTrackChangesExportType.GlobalOptions && docExportInfo.ExportExtraInfo.TrackChangesExportType == DocumentExportInfo.TrackChangesExport.Reject)
                    {
                        segmentedText[i].RejectTrackChanges(status == null ? null : status[i]);
                    }
                    else
                    {
                        segmentedText[i].DropTagsFromDeletions(new List<string>() { "fnt", "ent" });
                        segmentedText[i].AcceptTrackedChangesForStructuralTags();
                        segmentedText[i].AcceptTrackedChangesForHlnkTags();
                    }

                    // The counter is not reset between segments, so an open hlnk tag is still
                    // counted in the segments that follow.
                    foreach (ExITag tag in segmentedText[i].ITags)
                    {
                        if (tag.Name == "hlnk")
                        {
                            if (tag.Type == ExITagType.Close)
                                exactHlnkCounter--;
                            else if (tag.Type == ExITagType.Open)
                                ++exactHlnkCounter;
                        }

                        // A counter of 2 means two hyperlinks opened without a close, and -1 means
                        // a close with no open; either logs a warning outside preview and stops
                        // the scan.
                        if (exactHlnkCounter < 0 || exactHlnkCounter > 1)
                        {
                            if (!this.InPreviewCreation)
                            {
                                progressListener.LogWarningLocalized(ExceptionMessageSources.File, "DOCXConverter.SuspiciousHlnkSituation", new object[] { i + 1, segmentedText[i].Text });
                            }
                            brokenOrUnbalancedTags = true;
                            break;
                        }
                    }

                    // Stopping here also skips the track-change step for all later segments.
                    if (brokenOrUnbalancedTags)
                        break;
                }

                if (!InPreviewCreation)
                {
                    // Outside preview, the framework export reports progress up to 90 and the
                    // field update fills the rest.
                    this.MaxProgress = 90;
                    this.ProgressN = 0;
                }

                // Comment ids found earlier are read back, when the file exists in the working
                // directory, as an XML-serialized list of strings.
                if (this.FileSystem.File.Exists(System.IO.Path.Combine(workingDirectory, foundCommentIdsSerializationFileName)))
                {
                    using (var stream = this.FileSystem.FileStream.New(System.IO.Path.Combine(workingDirectory, foundCommentIdsSerializationFileName), FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var serializer = new XmlSerializer(typeof(List<string>));
                        foundCommentIds = (List<string>)serializer.Deserialize(stream);
                    }
                }

                // Comments are injected as inline tags only outside preview and only when
                // translation status is available.
                if (!this.InPreviewCreation && status != null)
                {
                    rowComments = ExportCommentsHelper.InjectInlineTags(segmentedText, status, foundCommentIds, docExportInfo.ExportExtraInfo.CommentExportBehaviour);
                }

                SetDocExportInfoForExport(docExportInfo);
                this.rows = rows;

                //Export.
                framework = new OpenXMLFramework(this);

                // mmq-numbering.xml is passed to the export as a file to skip; both variables
                // refer to the same list.
                var skipFilesInProcessing = new List<string>();
                skipFilesInProcessing.Add("word" + System.IO.Path.DirectorySeparatorChar + "mmq-numbering.xml");

                var skipFilesInExport = skipFilesInProcessing;

                string tempFolderForExport = null;

                // The document is written into a temporary folder tied to this scope and copied
                // over the target only after export and field update succeed.
                using (TempPathHelper.GetTempFolderForScope(out tempFolderForExport, null))
                {
                    string newTargetPath = System.IO.Path.Combine(tempFolderForExport, System.IO.Path.GetFileName(targetPath));
                    List<ErrorWarningDescription> errorList = null;
                    try
                    {
                        errorList = framework.ExportDocument(segmentedText, newTargetPath, this.docExportInfo, skipFilesInExport, ProgressListener);
                    }
                    catch (TagInInvalidContextException ex)
                    {
                        // Because the exception is thrown by the export call itself, errorList is
                        // still null here, so a new list is created.
                        if (errorList == null)
                            errorList = new List<ErrorWarningDescription>();

                        int commentTagId;
                        // Only a cmt tag with an integer id is turned into error 2002; any other
                        // misplaced tag is rethrown.
                        if (ex.Tagname == "cmt" && ex.Attributes.ContainsKey("id") && int.TryParse(ex.Attributes["id"], out commentTagId))
                            errorList.Add(new ErrorWarningDescription(2002, new CommentInInvalidContextError(commentTagId)));
                        else
                            throw;
                    }


                    if (!InPreviewCreation && errorList != null)
                    {
                        foreach (var error in errorList)
                        {
                            // Code 2001 reports misplaced idx tags, and code 2002 reports the text
                            // of the comment with that id, read from rowComments; any other code
                            // throws.
                            switch (error.TypeId)
                            {
                                case 2001:
                                    AddMessageToProgressDlg(RentaZoResourceManager.Instance.GetString("OpenXmlFramework.IncorrectlyPlacedIdxTags"), true);
                                    break;
                                case 2002:
                                    string msgFormat = RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CommentInIllegalContext");
                                    int commentTagId = ((CommentInInvalidContextError)error.ErrorWarningData).CommentTagId;
                                    string commentText = rowComments[commentTagId].Comment.Text;
                                    ProgressListener.LogError(string.Format(msgFormat, commentText));
                                    break;
                                default:
                                    throw new Exception("Unexpected code.");
                            }
                        }
                    }

                    if (!InPreviewCreation)
                    {
                        this.ProgressN = 90;

                        // Fields are updated only outside preview and only when configured, using
                        // the source file's extension to choose the save format.
                        if (configuration.UpdateFields)
                        {
                            UpdateFields(newTargetPath, Path.GetExtension(docExportInfo.SourceFilePath));
                        }
                    }

                    // The target is overwritten if it already exists.
                    this.FileSystem.File.Copy(newTargetPath, targetPath, true);
                }
            }
            catch (XmlException e)
            {
                // The message is chosen by whether the exception text mentions "hyperlink"; it is
                // logged only outside preview.
                var containsHyperlink = e.Message.Contains("hyperlink");

                string message;
                if (containsHyperlink)
                {
                    message = RentaZoResourceManager.Instance.GetString("DocxConverter.6254");
                }
                else
                {
                    message = RentaZoResourceManager.Instance.GetString("DocxConverter.OtherTagPairing");
                }

                if(!InPreviewCreation)
                {
                    this.progressListener.LogError(message);
                }
            }
        }

        /// <summary>
        /// Loads the exported file, updates its fields and saves it back to the same path in the
        /// format matching the extension, for example ".docx".
        /// </summary>
        private void UpdateFields(string path, string extension)
        {
            RentaZo.DocConverterFramework.Sdk.AsposeLicenseInit.AssureWordsLicenseSet();

            Aspose.Words.Document doc;
            using (var stream = FileSystem.File.OpenRead(path))
            {
                // The input stream is closed before File.Create reopens the same path for writing.
                doc = new Aspose.Words.Document(stream);
            }
            doc.UpdateFields();
            var saveFormat = Aspose.Words.FileFormatUtil.ExtensionToSaveFormat(extension);
            using (var fileStream = FileSystem.File.Create(path))
            {
                doc.Save(fileStream, saveFormat);
            }
        }

        /// <summary>
        /// In preview the stored export info keeps the source language but uses "eng" as the target
        /// language; otherwise the given info is stored as it is.
        /// </summary>
        private void SetDocExportInfoForExport(DocumentExportInfo docExportInfo)
        {
            if (InPreviewCreation)
            {
                this.docExportInfo = new DocumentExportInfo(docExportInfo.DocumentName, docExportInfo.DocumentGuid, docExportInfo.DocumentBirthId, new LanguagePair(docExportInfo.LanguagePair.Source, new RentaZo.Languages.Language("eng")), docExportInfo.ExportExtraInfo, docExportInfo.IsSelectionExport);
            }
            else
                this.docExportInfo = docExportInfo;
        }

        /// <summary>
        /// Calls the progress handler first, then saves the structure catalogs, the move track
        /// change store and the namespace catalog, and calls the framework's ImportFinished last.
        /// </summary>
        public override void ImportFinished()
        {
            progressHandler.ImportFinished();
            SaveStructureCatalogs();
            SaveMoveTrackChangeStore();
            nameSpaceCatalog.WriteIntoFile(framework);

            framework.ImportFinished();
        }

        /// <summary>
        /// relative path for char based text paths
        /// /word/embeddings/
        /// </summary>
        public string EmbeddedObjectsRelativePath
        {
            get
            {
                // On Windows this yields word\embeddings\; the trailing separator lets a file name
                // be appended directly.
                return "word" + System.IO.Path.DirectorySeparatorChar + "embeddings" + System.IO.Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// relative path for char based text paths
        /// /word/media/
        /// </summary>
        public string EmbeddedImagesRelativePath
        {
            get
            {
                // On Windows this yields word\media\, again ending with a separator.
                return "word" + System.IO.Path.DirectorySeparatorChar + "media" + System.IO.Path.DirectorySeparatorChar;
            }
        }
    }
}
