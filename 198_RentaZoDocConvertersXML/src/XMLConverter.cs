/*
 * Part of a partial converter that imports an XML, SGML, HTML or TTML file into an .mrd working
 * file and can build an HTML preview alongside it. OpenDocument resets the per-document state and
 * opens the source file twice for a two-stream reader. It creates the UTF-16 .mrd writer and sets
 * up the whitespace stack, comment dictionary and progress scale. When a preview is requested,
 * CreateHTMLPreview starts an in-memory HTML buffer, HtmlFlushPreviewFileBuffer drains it to the
 * .htmlp file, and FinishHTMLPreview closes it. If an XSLT preview was set up, FinishHTMLPreview
 * then runs CreateXSLTTransformedPreviewFile, which exports collected inline tags as dummy
 * segments, cleans and rewrites that export, applies the filter's XSLT and replaces the preview
 * folder contents with the converted result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Model;
using RentaZo.Utils.Zip;
using Bridarix.Utils;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using RentaZo.CoreStructures;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Handles the conversion process of a XML file into mrd.
    /// </summary>
    public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
    {
        /// <summary>
        /// Returned by ExtensionDescriptionRaw, so instances report the same text as the constant.
        /// </summary>
        public const string ExtensionDescriptionConst = "XML Files (*.xml, *.sgm, *.sgml, *.ttml)";

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        /// <summary>
        /// Occurs, when read a tag, therewith the user can change it.
        /// </summary>
        public event TagReadEventHandler TagRead;

        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760. It serves as a character limit for the in-memory preview
        /// buffer and as a byte limit for the file fed to the XSLT preview transformation.
        /// </summary>
        private const int previewFileMaximumSize = 10 * 1024 * 1024;

        #region Private members

        private string origFilePath;
        private string segmentedFilePath;
        /// <summary>
        /// Receives ShiftXMLpreviewIndeces calls whenever text is removed from the front of
        /// xmlPreveiwFile, so its stored preview positions stay aligned with the buffer.
        /// </summary>
        private XMLBuffer buffer;

        /// <summary>
        /// Built in OpenDocument from the two streams below. It is closed in OpenDocument's catch
        /// block if setup fails after it was created.
        /// </summary>
        private RentaZoXmlReader origFile;
        /// <summary>
        /// Both streams are opened on the same source file and are closed in OpenDocument's catch
        /// block when setup fails.
        /// </summary>
        private FileSystemStream origStreamReaderForRentaZoXmlReader;
        private FileSystemStream nextStateStreamReaderForRentaZoXmlReader;

        private StreamWriter segmentedFile;
        private readonly StringBuilder errorlog;
        private XmlFilterConfiguration_v2 filterconfig;

        private readonly ArrayList inlineTags;
        private readonly ArrayList trackChangeInfos;

        private Stack stack;

        private DocumentExportInfo documentExportInfo;

        /// <summary>
        /// Copied from createPreview. When false, HtmlFlushPreviewFileBuffer does nothing, so no
        /// preview text is ever written.
        /// </summary>
        private bool createPreveiwFile;
        private bool rawHTMLmode;
        private bool addBodyTagToHTMLPreview;
        /// <summary>
        /// Holds preview HTML not yet written to swHtmlPreviewStream. Positions into it, such as
        /// insertionpozAfterLastTag and those kept in buffer, must be shifted whenever its front is
        /// flushed.
        /// </summary>
        private StringBuilder xmlPreveiwFile;
        private StringBuilder aktStringToParse;
        /// <summary>
        /// Reset to 0 together with aktStringToParse at the start of each OpenDocument.
        /// </summary>
        private int aktStringToParseIdx;

        private XmlType filetype;
        private bool skipOneRead;
        private bool oneReadSkiped;
        private bool iframeFound;

        private ImportedEntityCollection_v2 iecImportedEntities;
        private CommentDictionary commentDictionary;

        private readonly PrecedingExtraTagInfoManager precedingExtraInfoManager = new PrecedingExtraTagInfoManager();

        /// <summary>
        /// Non-null only while an XSLT preview is being collected. OpenDocument sets it to null
        /// otherwise, and FinishHTMLPreview uses that null to skip the XSLT step.
        /// </summary>
        private Dictionary<string, List<ExITag>> segmentpartItagListDict = new Dictionary<string, List<ExITag>>();
        /// <summary>
        /// This is necessary, so segmentparts can be processed in ITagPreviewInformationCreator based on the order of their appearance in segmentpartDict.
        /// Selection by position in a .NET dictionary is not implemented yet, thus this STL-like container is needed to handle keys in an ordered fashion.
        /// </summary>
        private readonly List<string> segmentpartItagListDictKeyOrder = new List<string>();
        /// <summary>
        /// Seeded into segmentpartItagListDict with an empty list. CreateXSLTTransformedPreviewFile
        /// throws if that list has received any tags. Because the key is not added to
        /// segmentpartItagListDictKeyOrder, it never becomes a dummy segment.
        /// </summary>
        private const string DummySegmentpartLabel = "dummySegmentPartLabelForXsltPreview";
        private string alternativeMrdPath = null;

        readonly StringBuilder cumulatedNonTranslatablePart = new StringBuilder();

        private RentaZo.DocConverterFramework.Sdk.XmlUtils.LeverageExportOptions leverageExportOptions;

        /// <summary>
        /// Divisor that SetMaxProgress raises until the scaled maximum fits in an int.
        /// SetCurrentProgress divides by the same value, so current and maximum progress share one
        /// scale.
        /// </summary>
        private long ratio = 1;

        private readonly ExtraTagInfo tagContext = new ExtraTagInfo(ExtraTagInfo.Type.Context);
        private readonly ExtraTagInfo tagStructContext = new ExtraTagInfo(ExtraTagInfo.Type.StructContext);
        private readonly ExtraTagInfo tagComment = new ExtraTagInfo(ExtraTagInfo.Type.Comment);
        private readonly ExtraTagInfo tagPreviewId = new ExtraTagInfo(ExtraTagInfo.Type.PreviewId);

        /// <summary>
        /// Offset in xmlPreveiwFile. It is reset to 0 by CreateHTMLPreview and by a full flush, and
        /// reduced by the flushed length on a partial flush.
        /// </summary>
        private int insertionpozAfterLastTag = -1;

        private StreamWriter swHtmlPreviewStream;

        /// <summary>
        /// True only for the duration of the ExportDocument call that produces the dummy export in
        /// CreateXSLTTransformedPreviewFile.
        /// </summary>
        private bool inXSLTPreviewCreationExport = false;

        private bool isPreviewUrlDefined;
        private bool isPreviewUrlDefinedWarningShown = false;
        private StringBuilder previewUrl = null;

        private bool usePreprocForItags = true;

        /// <summary>
        /// Passed to the reader as ScriptMarkerCharacters in OpenDocument. It holds only '?'.
        /// </summary>
        private readonly List<char> scriptMarkerCharacters = new List<char>() { '?' };
        #endregion

        /// <summary>
        /// Create an instance of XML-Converter
        /// </summary>
        public XMLConverter()
        {
            filterconfig = new XmlFilterConfiguration_v2();
            inlineTags = new ArrayList();
            trackChangeInfos = new ArrayList();

            // Defaults to normal. OpenDocument later switches it to the filter configuration's
            // type when that type is not normal.
            filetype = XmlType.normal;
            errorlog = new StringBuilder();
        }

        /// <summary>
        /// Open XML-File for Editing in Memo Editor
        /// </summary>
        /// <param name="filePath">Path of the document to import</param>
        /// <param name="importTask">Import job data</param>
        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            try
            {
                // Progress counters are zeroed before any work, so a failure later in setup leaves
                // no value from a previous document.
                Progress = 0;
                base.MaxProgress = 0;
                this.externalPreviewInfoBaseUrl = null;

                buffer = new XMLBuffer();
                aktStringToParse = new StringBuilder();
                aktStringToParseIdx = 0;

                origFilePath = filePath;
                // For example, a working directory "w" and working file name "doc" give "w" +
                // separator + "doc.mrd".
                segmentedFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";

                createPreveiwFile = this.createPreview;

                // Only normal and HTML files get the plain HTML preview. filetype is updated from
                // the filter configuration only at the end of this method, so this check sees the
                // value held before that update.
                if (filetype == XmlType.normal || filetype == XmlType.html)
                {
                    // A preview failure is reported to the progress dialog and the import itself
                    // continues.
                    try
                    {
                        if (this.createPreview)
                            CreateHTMLPreview();
                    }
                    catch (Exception ex)
                    {
                        String sPreviewError = RentaZoResourceManager.Instance.GetString("DocConverters.CreatePreviewFilesError") + ex.Message;
                        AddMessageToProgressDlg(sPreviewError, true);
                    }
                }
                skipOneRead = false;

                var dir = this.FileSystem.DirectoryInfo.New(workingDirectory);
                if (!dir.Exists)
                {
                    dir.Create();
                }

                // Checked before any encoding or structural-tag settings are read from the
                // configuration, since every step below depends on it.
                if (filterconfig == null)
                    throw (new Exception("No filterconfig assigned!"));

                // A null result means no encoding was selected. The readers below then fall back
                // to byte-order-mark detection.
                var encodingToRead = this.filterconfig.SelectInputEncodingBasedOnFileAndConfig(filePath);
                // A value of -1 means no output encoding is configured. The input encoding's code
                // page, or the one detected from the file, is then used, so the export matches the source.
                if (this.filterconfig.OutputEncodingKey == -1)
                {
                    this.filterconfig.OutputEncodingKey = (encodingToRead ?? this.DetectEncodingFromByteOrderMarks(filePath)).CodePage;
                }
                // This streamwriter reads the original file
                origStreamReaderForRentaZoXmlReader = this.FileSystem.File.OpenRead(filePath);
                // The same file is opened twice. RentaZoXmlReader gets a second independent
                // stream, named for reading the next state.
                nextStateStreamReaderForRentaZoXmlReader = this.FileSystem.File.OpenRead(filePath);
                // Both stream readers use the same rule: a fixed encoding with BOM detection off
                // when one was selected, otherwise BOM detection on. The reader also receives the
                // configured structural tag names, the name-case flag and the default whitespace
                // normalization.
                origFile = new RentaZoXmlReader(encodingToRead != null ? new StreamReader(origStreamReaderForRentaZoXmlReader, encodingToRead, false) : new StreamReader(origStreamReaderForRentaZoXmlReader, true),
                    encodingToRead != null ? new StreamReader(nextStateStreamReaderForRentaZoXmlReader, encodingToRead, false) : new StreamReader(nextStateStreamReaderForRentaZoXmlReader, true),
                    filterconfig.GetStructuralTagNames(), HandleNamesCaseInsensitive,
                    this.filterconfig.NormalizeWhiteSpaceByDef) { ScriptMarkerCharacters = this.scriptMarkerCharacters.ToArray() };
                if (filetype == XmlType.html)
                {
                    // For HTML input, the reader handles script tag content as HTML.
                    origFile.TreatScriptTagsAsHtml = true;
                }
                // this streamwriter creates the mrd file
                segmentedFile = new StreamWriter(this.FileSystem.File.Create(segmentedFilePath), Encoding.Unicode);

                // Entities collected from a previously opened document are dropped before this
                // import starts.
                this.filterconfig.ClearImportedEntities();
                bigPreviewWarningDisplayed = false;

                this.commentDictionary = new CommentDictionary();
                // Context handling based on string IDs is switched on only when the filter defines
                // context or comment settings.
                this.stringIDBasedContext = filterconfig.HasContextOrCommentSettings;
                // Each import starts with a fresh stack whose base handling is normalization,
                // using the filter's default whitespace setting.
                this.stack = new Stack(WSHandlingType.Normalize, this.filterconfig.NormalizeWhiteSpaceByDef);
                // The reader's length sets the progress maximum, scaled by ratio when it exceeds
                // an int.
                SetMaxProgress(origFile.Length);
                base.ProgressN = 0;

                // The XSLT preview needs both an XSLT in the filter and a requested preview. Old
                // entries are cleared and the dummy label is seeded before any tags are collected.
                if (this.filterconfig.HasXslt && createPreview)
                {
                    segmentpartItagListDict.Clear();
                    segmentpartItagListDictKeyOrder.Clear();
                    segmentpartItagListDict.Add(DummySegmentpartLabel, new List<ExITag>());
                }
                else
                {
                    segmentpartItagListDict = null;
                }

                if (this.filetype == XmlType.normal && filterconfig.XmlType != XmlType.normal)
                {
                    filetype = filterconfig.XmlType;
                }
            }
            catch (Exception e)
            {
                // Only the readers, streams and writers created so far are closed. The exception is rethrown
                // as a plain Exception carrying just the message.
                if (origFile != null)
                {
                    origFile.Close();
                }

                if (segmentedFile != null)
                {
                    segmentedFile.Close();
                }

                swHtmlPreviewStream?.Close();
                origStreamReaderForRentaZoXmlReader?.Close();
                nextStateStreamReaderForRentaZoXmlReader?.Close();

                throw (new Exception(e.Message));
            }
        }
        /// <summary>
        /// Sets member variable maxProgress to the given value
        /// </summary>
        /// <param name="val">value to set maxprogress to</param>
        private void SetMaxProgress(long val)
        {
            // Example: with val = 5,000,000,000 and ratio 1, 5e9 exceeds 2,147,483,647, so ratio
            // becomes 2. 2.5e9 still exceeds it, so ratio becomes 3. 1.67e9 fits, so MaxProgress
            // is 1,666,666,666.
            while (val / (double)ratio > Int32.MaxValue)
            {
                ratio++;
            }

            base.MaxProgress = (int)(val / (double)ratio);
        }
        /// <summary>
        /// Set the current progress value
        /// </summary>
        /// <param name="val">value to set to</param>
        private void SetCurrentProgress(long val)
        {
            // Uses the same ratio as SetMaxProgress, so ProgressN stays on the same scale as
            // MaxProgress.
            base.ProgressN = (int)(val / (double)ratio);
        }

        private Encoding DetectEncodingFromByteOrderMarks(string filePath)
        {
            // Peek forces the StreamReader to read the first bytes, so CurrentEncoding reflects
            // any byte order mark. Without a mark, it stays at StreamReader's default UTF-8.
            using (var sr = new StreamReader(this.FileSystem.File.OpenRead(filePath), true))
            {
                sr.Peek();
                return sr.CurrentEncoding;
            }
        }

        private bool bigPreviewWarningDisplayed;

        private void CreateHTMLPreview()
        {
            // The preview folder is "<workingDirectory>/<workingFileName>.preview".
            // FinishHTMLPreview and CreateXSLTTransformedPreviewFile rebuild the same path.
            string dirname = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".preview";
            if (!this.FileSystem.Directory.Exists(dirname))
            {
                this.FileSystem.Directory.CreateDirectory(dirname);
            }

            insertionpozAfterLastTag = 0;
            xmlPreveiwFile = new StringBuilder();

            createPreveiwFile = this.createPreview;
            // The preview file is written as UTF-8, matching the charset declared in the generated
            // head.
            swHtmlPreviewStream = new StreamWriter(this.FileSystem.FileStream.New(dirname + Path.DirectorySeparatorChar + workingFileName + ".htmlp", FileMode.Create), Encoding.UTF8);

            // HTML input is copied into the preview as is. It gets only an optional html/body
            // wrapper, and no CSS or doctype.
            if (filetype == XmlType.html)
            {
                rawHTMLmode = true;
                if (addBodyTagToHTMLPreview)
                {
                    xmlPreveiwFile.AppendLine("<html><body>");
                }
                return;
            }

            rawHTMLmode = false;

            // The CSS is read from an embedded resource as UTF-16 and written next to the preview
            // as UTF-8, so the relative link in the head resolves.
            Assembly resourceAssembly = Assembly.GetExecutingAssembly();
            Stream cssresource = resourceAssembly.GetManifestResourceStream("RentaZo.DocConverters.XML.xmlPreview.css");
            StreamReader r = new StreamReader(cssresource, Encoding.Unicode);
            String content = r.ReadToEnd();
            r.Close();

            String cssOutputFile = Path.Combine(dirname, "xmlPreview.css");
            StreamWriter sw = new StreamWriter(this.FileSystem.FileStream.New(cssOutputFile, FileMode.Create), Encoding.UTF8);
            sw.Write(content);
            sw.Close();

            // Microsoft Internet Explorer cannot render the page appropriately unless it reads a DTD at the beginning.
            xmlPreveiwFile.AppendLine(@"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">");
            xmlPreveiwFile.AppendLine(@"<html xmlns=""http://www.w3.org/1999/xhtml"">");

            xmlPreveiwFile.AppendLine("<head>");
            xmlPreveiwFile.AppendLine(@"<meta content=""text/html; charset=utf-8"" http-equiv=""Content-Type"" />");
            xmlPreveiwFile.AppendLine("<title>Untitled 1</title>");
            xmlPreveiwFile.AppendLine("<link href=\"xmlPreview.css\" rel=\"stylesheet\" type=\"text/css\" />");
            xmlPreveiwFile.AppendLine("</head>");

            xmlPreveiwFile.AppendLine("<body>");
        }

        private bool openedParagraph;
        private bool previousWasCloseTag;

        private void FinishHTMLPreview()
        {
            string dirname = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".preview";
            // Non-raw previews always close an open paragraph and the body. Raw HTML previews get
            // a closing wrapper only when AddBodyTagToHTMLPreview added the opening one.
            if (!rawHTMLmode)
            {
                CloseOpenedParagraph();
                xmlPreveiwFile.AppendLine("</body></html>");
            }
            else if (addBodyTagToHTMLPreview)
            {
                xmlPreveiwFile.AppendLine("</body></html>");
            }

            // The whole remaining buffer is written before the writer is closed. The XSLT step
            // below therefore finds the plain preview file complete and no longer open.
            HtmlFlushPreviewFileBuffer(true);
            swHtmlPreviewStream.Close();

            if (iframeFound && filetype == XmlType.html)
            {
                // The processing instruction is prepended to the .htmlp file under a fixed
                // "doc.preview" folder inside the working directory.
                string path = workingDirectory + Path.DirectorySeparatorChar + "doc.preview" + Path.DirectorySeparatorChar + workingFileName + ".htmlp";
                EnableExternalPreviewLoadInFile(path);
            }

            if(segmentpartItagListDict != null)
            {
                CreateXSLTTransformedPreviewFile(dirname);
            }
        }

        private void CreateXSLTTransformedPreviewFile(string dirname)
        {
            // Tags collected under the dummy label would have no segment to go into, so the list
            // must still be empty here.
            if (segmentpartItagListDict[DummySegmentpartLabel].Count != 0)
            {
                throw new ApplicationException("This collection should be empty.");
            }

            var pvDir = this.FileSystem.DirectoryInfo.New(Path.Combine(dirname, "Xslt"));
            if (!pvDir.Exists)
            {
                pvDir.Create();
            }

            #region Create an ExSegmentCollection object from the dictionary
            // Each key, in order of first appearance, becomes one segment. Its ID is the key minus
            // its first character, and its text starts with the label's replacement string. Every
            // collected inline tag is then applied in turn, and each HandleITag result becomes the
            // segment for the next tag.
            ExSegmentCollection dummyCollection = new ExSegmentCollection();
            ITagPreviewInformationCreator itpic = new ITagPreviewInformationCreator();
            foreach (var key in segmentpartItagListDictKeyOrder)
            {
                List<ExITag> exITags = segmentpartItagListDict[key];
                ExSegment toAdd = new ExSegment(key.Substring(1));
                toAdd.InsertString(0, ITagPreviewInformationCreator.GetLabelReplacementForLabel(key), false, false, false, false, false);
                for (int i = 0; i < exITags.Count; i++)
                {
                    toAdd = itpic.HandleITag(exITags[i], toAdd);
                }

                toAdd.CheckSegmentHealth(false);

                dummyCollection.Add(toAdd);
            }
            #endregion

            // The raw export goes to exported_totransform2.xml. The rewritten copy that is
            // actually transformed goes to exported_totransform.xml.
            String exportedFilePath = Path.Combine(Path.Combine(pvDir.FullName, this.filterconfig.FinalTransformationLocation), "exported_totransform.xml");
            String exportedFilePath2 = Path.Combine(Path.Combine(pvDir.FullName, this.filterconfig.FinalTransformationLocation), "exported_totransform2.xml");

            DocumentExportInfo dei = new DocumentExportInfo("dummyDocName", Guid.Empty, Guid.Empty, this.languagePair, new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(), DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Export), false);
            inXSLTPreviewCreationExport = true;
            this.ExportDocument(dummyCollection, null, exportedFilePath2, dei, null);
            inXSLTPreviewCreationExport = false;

            // The cleaning, the rewrite and the reading for the transformation all use this
            // encoding, so the bytes are decoded the way they were exported.
            Encoding usedExportEncoding = this.GetExportEncoding();
            // The exported file is cleaned in place, because RentaZoXmlReader cannot read text or
            // PIs before the root element.
            this.ClearPIsAndTextBeforeRootElement(exportedFilePath2, usedExportEncoding);

            string xsltTransformedPath = Path.Combine(pvDir.FullName, "transformed.xml");

            {
                bool ignoredForRuntimeBugProblem;
                // The out flag is not used further.
                XslCompiledTransform xslTransform = this.filterconfig.GetXslCompiledTransform(out ignoredForRuntimeBugProblem, pvDir.FullName, Path.GetDirectoryName(exportedFilePath));
                // First attempt is without DTD parsing, beacuse it almost certainly works, this way we can avoid the performance penalty.
                try
                {
                    this.WriteExportedFileToTransformToFinalPath(exportedFilePath2, exportedFilePath, usedExportEncoding, false);
                }
                catch (Exception)
                {
                    // re-write exportedFile with resolution of DTD entities required
                    this.WriteExportedFileToTransformToFinalPath(exportedFilePath2, exportedFilePath, usedExportEncoding, true);
                }
                // With no XmlResolver, the transformation input cannot pull external resources,
                // and Normalization is off, so whitespace and line endings are passed through as
                // read.
                using (var exportedFile = this.FileSystem.File.OpenRead(exportedFilePath))
                {
                    using (var reader = new StreamReader(exportedFile, usedExportEncoding))
                    {
                        using (var xmlTextReader = new XmlTextReader(reader) { Normalization = false, XmlResolver = null })
                        {
                            using (var xsltTransfTargetFile = this.FileSystem.File.Create(xsltTransformedPath))
                            {
                                using (var xsltTransfTargetStreamWriter = new StreamWriter(xsltTransfTargetFile))
                                {
                                    #region Perform XSLT transformation from the file exported above
                                    try
                                    {
                                        // This compares the byte length of the rewritten file.
                                        // Returning here also skips the processing-instruction
                                        // insertion, cleaning, conversion and folder cleanup
                                        // below, while the using blocks still dispose the open
                                        // files.
                                        if (reader.BaseStream.Length > previewFileMaximumSize)
                                        {
                                            string warnStr = "XSLT transformation during XML preview creation cannot be performed, because the preview file is greater than 10 MB.";
                                            this.progressListener.LogWarning(warnStr);
                                            return;
                                        }
                                        xslTransform.Transform(xmlTextReader, new XsltArgumentList(), xsltTransfTargetStreamWriter);
                                    }
                                    catch (Exception e)
                                    {
                                        string errStr = "XML preview creation failed due to XSLT transformation exception.";
                                        RentaZo.DocConverterFramework.Sdk.Logger.WriteError(errStr, e);
                                        // The failure is logged and then rethrown unchanged to
                                        // FinishHTMLPreview's caller.
                                        throw;
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                }
            }

            string prevenable = Path.Combine(pvDir.FullName, "extprevenabled.xml");
            // The processing instruction is placed before the first node the reader reports in the
            // sbase state, and the result is written to a separate file.
            EnableExternalPreviewLoadInFile(xsltTransformedPath, prevenable);

            #region Make ITagPreviewInformationCreator process the transformed file
            string cleanedFinalFile = Path.Combine(pvDir.FullName, "cleaned.xml");
            itpic.ProcessTransformedFile(prevenable, cleanedFinalFile);
            #endregion

            string expFileName = Path.Combine(pvDir.FullName, this.workingFileName + ".htmlp");

            // The current progress values are passed through, so the conversion reports on the
            // import's progress scale.
            Convert2HtmlpFromHTML(cleanedFinalFile, expFileName, ProgressN, MaxProgress, true, true);

            // Every other subfolder and every file in the preview folder is deleted, including the
            // plain .htmlp written by FinishHTMLPreview. The Xslt folder holding the new result is
            // kept.
            var parentDirInfos = pvDir.Parent.GetDirectories();
            var parentFileInfos = pvDir.Parent.GetFiles();
            foreach (var item in parentDirInfos)
            {
                if (item.FullName != pvDir.FullName)
                {
                    item.Delete(true);
                }
            }
            foreach (var item in parentFileInfos)
            {
                item.Delete();
            }


            // The converted file takes the place of the deleted plain preview.
            IOHelper.MoveFileRetry(expFileName, Path.Combine(dirname, this.workingFileName + ".htmlp"));

            CopyLinkedResources(Path.Combine(dirname, this.workingFileName + ".htmlp"), pvDir.FullName);

            // The Xslt working folder is removed only after its result was moved out and its
            // linked resources were copied.
            pvDir.Delete(true);

            itpic.SaveITagTransformationTable(dirname);
        }

        /// <summary>
        /// Exports the dummy document, that was generated from the segmentpart dictionary.
        /// This transformation is will be used for Preview creation.
        /// </summary>
        /// <param name="expPath2"></param>
        /// <param name="expPath"></param>
        /// <param name="usedExportEncoding"></param>
        /// <param name="readAndParseDtdForEntities">this may be need or not, can't pinpoint behaviour exactly. Based on ignorance of resources i found on the web, without this,
        /// the code fails on DTD entities, only with this the code can be maybe regarded as correct.
        /// But we have no exact info, what ignorance would mean
        /// </param>
        private void WriteExportedFileToTransformToFinalPath(string expPath2, string expPath, Encoding usedExportEncoding, bool readAndParseDtdForEntities)
        {
            // Parsed DTDs never get a resolver, so only entities from the internal subset can be
            // expanded.
            XmlReaderSettings xmlset = new XmlReaderSettings();
            // When requested, DTDs are parsed, but with no resolver, so only internal-subset entities can be
            // expanded.
            xmlset.DtdProcessing = readAndParseDtdForEntities ? DtdProcessing.Parse : DtdProcessing.Ignore;
            xmlset.XmlResolver = null;

            using (var exportedInternalFile = this.FileSystem.File.OpenRead(expPath2))
            {
                using (var sr = new StreamReader(exportedInternalFile))
                {
                    using (var xmlReaderFull = XmlReader.Create(sr, xmlset, expPath2))
                    {
                        using (var output = this.FileSystem.File.Create(expPath))
                        {
                            using (var xmlTextWriter = new XmlTextWriter(new StreamWriter(output, usedExportEncoding)))
                            {
                                // WriteNode copies the current node, including an element's whole
                                // subtree, and leaves the reader on the following node. The flag
                                // makes the next pass write that node without calling Read, so it
                                // is not skipped.
                                bool readAdditionalData = false;
                                while (!xmlReaderFull.EOF)
                                {
                                    try
                                    {
                                        if (!readAdditionalData)
                                        {
                                            xmlReaderFull.Read();
                                        }
                                        else
                                        {
                                            readAdditionalData = false;
                                        }
                                        xmlTextWriter.WriteNode(xmlReaderFull, true);
                                        readAdditionalData = true;
                                    }
                                    catch (XmlException exml)
                                    {
                                        // Copying stops quietly, keeping what was already written,
                                        // only for an XmlException with this exact HRESULT while
                                        // the reader is on an end element. Every other
                                        // XmlException propagates, which in
                                        // CreateXSLTTransformedPreviewFile triggers the retry with
                                        // DTD parsing.
                                        if (xmlReaderFull.NodeType == XmlNodeType.EndElement && Marshal.GetHRForException(exml) == -2146232000)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                    catch (IOException)
                                    {
                                        // After an I/O or web error, the flag is cleared so the
                                        // next pass calls Read and moves past the failing node.
                                        readAdditionalData = false;
                                    }
                                    catch (System.Net.WebException)
                                    {
                                        readAdditionalData = false;
                                    }
                                }
                            }
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Adds a PI to a RentaZo.Common.RentaZoXmlReader file, that is used in HTML preview.
        /// </summary>
        /// <param name="originalPath">path of RentaZoXmlReader source file</param>
        private void EnableExternalPreviewLoadInFile(string originalPath, string enabledPath = "")
        {
            // With the default empty target, the processing instruction is prepended to the
            // original file itself by reading and rewriting it whole as text.
            if (enabledPath == "")
            {
                String content = this.FileSystem.File.ReadAllText(originalPath);
                this.FileSystem.File.WriteAllText(originalPath, "<?mmqpreviewsetting allowexternalcontentload?>" + content);
                return;
            }

            // In stream mode, every node is copied through FullValue and the processing
            // instruction is written at most once, just before the first sbase node.
            bool set = false;
            using (var reader = this.FileSystem.File.Create(enabledPath))
            {
                using (var sr = new StreamWriter(reader))
                {
                    using (var source = this.FileSystem.File.OpenRead(originalPath))
                    {
                        using (var inr = new StreamReader(source))
                        {
                            using (RentaZoXmlReader xmlr = new RentaZoXmlReader(inr))
                            {
                                while (!xmlr.EOF)
                                {
                                    xmlr.Read();
                                    if (xmlr.State == RentaZoXmlReaderStates.sbase && !set)
                                    {
                                        sr.WriteLine("<?mmqpreviewsetting allowexternalcontentload?>");
                                        set = true;
                                    }
                                    sr.Write(xmlr.FullValue);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RentaZoXmlReader can not read a file containing text, PIs before the root element.
        /// So a clean will be performed with this method.
        /// </summary>
        /// <param name="path"></param>
        private void ClearPIsAndTextBeforeRootElement(string path, Encoding enc)
        {
            string newPath;
            using (TempPathHelper.GetTempFileForScope(out newPath, null))
            {
                // Until the first sbase node, conditional comments are dropped, script-state nodes
                // are dropped unless they are the XML declaration, and everything else is copied.
                // From that node on, every node is copied unchanged.
                bool read = false;
                using (var sr = this.FileSystem.File.OpenRead(path))
                {
                    using (RentaZoXmlReader xmlr = new RentaZoXmlReader(enc != null ? new StreamReader(sr, enc, false) : new StreamReader(sr, true)))
                    {
                        using (var target = this.FileSystem.File.Create(newPath))
                        {
                            using (var textWriter = new XmlTextWriter(new StreamWriter(target, enc)))
                            {
                                while (!xmlr.EOF)
                                {
                                    xmlr.Read();
                                    if (read) { textWriter.WriteRaw(xmlr.FullValue); continue; }
                                    switch (xmlr.State)
                                    {
                                        case RentaZoXmlReaderStates.sconditionalcomment:
                                            break;

                                        case RentaZoXmlReaderStates.sbase:
                                            read = true;
                                            textWriter.WriteRaw(xmlr.FullValue);
                                            break;

                                        case RentaZoXmlReaderStates.sscript:
                                            if (xmlr.IsXmlDeclaration)
                                            {
                                                textWriter.WriteRaw(xmlr.FullValue);
                                            }
                                            break;

                                        default:
                                            textWriter.WriteRaw(xmlr.FullValue);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                // The original file is replaced by deleting it and moving the cleaned temporary
                // file into its place, both with retries.
                IOHelper.DeleteFileRetry(path);
                IOHelper.MoveFileRetry(newPath, path);
            }
        }

        private void CopyLinkedResources(string htmlpPath, string xsltDir)
        {
            // Linked resources are read with the encoding for the filter's input code page.
            AdditionalPreviewResources additionalResources = new AdditionalPreviewResources() { Encoding = Encoding.GetEncoding(filterconfig.InputEncodingKey) };
            using (var htmlpFile = this.FileSystem.File.OpenRead(htmlpPath))
            {
                using (var sr = new StreamReader(htmlpFile))
                {
                    using (RentaZoXmlReader xmlr = new RentaZoXmlReader(sr))
                    {
                        // Every tag in the converted preview is offered to the resource collector,
                        // which records the files it links to.
                        while (!xmlr.EOF)
                        {
                            xmlr.Read();
                            RentaZoXmlITag tag = xmlr.Tag;
                            if (tag != null)
                            {
                                additionalResources.HandleLinkedResources(tag);
                            }
                        }
                    }
                }

                string transformationDir = Path.Combine(workingDirectory, filterconfig.FinalTransformationLocation);
                // Linked files are looked up first next to the source document and then in the
                // Xslt working folder, and copied into the preview folder under the transformation
                // location.
                additionalResources.CopyResources(Path.GetDirectoryName(origFilePath), transformationDir + Path.DirectorySeparatorChar + workingFileName + ".preview");
                additionalResources.CopyResources(xsltDir, transformationDir + Path.DirectorySeparatorChar + workingFileName + ".preview");
            }
        }

        private void HtmlFlushPreviewFileBuffer(bool flushCompletely)
        {
            if (!createPreveiwFile)
            {
                return;
            }

            // A full flush writes the entire buffer with scripts removed, then moves every stored
            // position back by the buffer's length and empties it.
            if (flushCompletely)
            {
                swHtmlPreviewStream.Write(RemoveScripts(xmlPreveiwFile.ToString()));
                insertionpozAfterLastTag = 0;
                buffer.ShiftXMLpreviewIndeces(0, -xmlPreveiwFile.Length);
                xmlPreveiwFile.Remove(0, xmlPreveiwFile.Length);
                return;
            }

            // A partial flush happens only above 10,485,760 characters and keeps the last 10,240.
            // For example, at 10,485,800 characters it writes 10,475,560 and shifts all positions
            // back by that amount.
            int keptLength = 10 * 1024;
            if (xmlPreveiwFile.Length > previewFileMaximumSize)
            {
                swHtmlPreviewStream.Write(RemoveScripts(xmlPreveiwFile.ToString().Substring(0, xmlPreveiwFile.Length - keptLength)));
                insertionpozAfterLastTag -= xmlPreveiwFile.Length - keptLength;
                buffer.ShiftXMLpreviewIndeces(0, -(xmlPreveiwFile.Length - keptLength));
                xmlPreveiwFile.Remove(0, xmlPreveiwFile.Length - keptLength);
            }
        }

        private WSHandlingType GetWSHandlingType(ExITag tag, XmlTag_v2 akttag)
        {
            // When xml:space is observed, a "preserve" or "default" value, compared
            // case-insensitively, decides the result. Other values are passed over and the scan
            // continues.
            if (filterconfig.ObserveSpaceAttribute)
            {
                foreach (ExAttr attr in tag.Attributes)
                {
                    if (attr.Name.ToLower(CultureInfo.InvariantCulture) == "xml:space")
                    {
                        switch (attr.Value.ToLower(CultureInfo.InvariantCulture))
                        {
                            case "preserve":
                                return WSHandlingType.Preserve;
                            case "default":
                                return WSHandlingType.Normalize;
                        }
                    }
                }
            }

            // Without a decisive attribute, the configured tag's whitespace handling applies. If
            // no tag configuration exists, the handling is inherited.
            return (akttag == null) ? WSHandlingType.Inherit : akttag.WSHandling;
        }

        public bool AddBodyTagToHTMLPreview
        {
            get
            {
                return this.addBodyTagToHTMLPreview;
            }

            set
            {
                this.addBodyTagToHTMLPreview = value;
            }
        }

        private const int PADDINGGAP = 20;

        /// <summary>
        /// Write-only. It only stores the path in alternativeMrdPath.
        /// </summary>
        public string AlternativeMrdPath { set => this.alternativeMrdPath = value; }

        public bool IsRobohelpFor7798SpetialTreatment;
        private bool handleNamesCaseInsensitive;
    }
}
