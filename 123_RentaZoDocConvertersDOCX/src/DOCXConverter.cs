/*
 * Turns a Word package into a character stream for import. OpenDocument first unpacks the package
 * through OpenXMLFramework and reads [Content_Types].xml to learn the main part's file name. It
 * then sorts the returned part paths into header, footer, chart, diagram-data and drawing groups
 * and builds an ordered list of part paths, which goes to the progress handler before ProcessFiles
 * and the framework's XML import start. After that, GetNextChar, FillTag and FillChangeTrackInfo
 * hand each request to the framework, with GetNextChar also feeding the framework's XML progress
 * into the progress handler. OpenDocument must therefore run before any reading method, because it
 * creates framework, progressHandler and drawingMLHelper.
 */
namespace RentaZo.DocConverters.DOCX
{
    using Bridarix.Utils;
    using RentaZo.CoreStructures;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.DocConverters.OpenXML.Common;
    using RentaZo.DocConverters.OpenXML.Framework;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Converter for *.docx files
    /// </summary>
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
    {
        /// <summary>
        /// Returned unchanged by ExtensionDescriptionRaw.
        /// </summary>
        public const string ExtensionDescriptionConst = "DOCX Files (*.docx, *.docm, *.dotx, *.dotm)";
        /// <summary>
        /// Bound to the "w" prefix by EnsureWordDefaultNamespace for both the element and its
        /// wildcard attribute entry.
        /// </summary>
        public const string WordProcessingMLNSURI = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        public const string WordProcessingShapeMLNSURI = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape";
        private const string ParagraphName = "p";
        private const string ParagraphTypeName = "CT_P";
        private OpenXMLFramework framework;
        private string[] transfiles;
        private TransUnit tu;
        /// <summary>
        /// The main namespace wrapped in braces, which is the "{uri}local" form that LINQ to XML
        /// accepts when building an XName from a string.
        /// </summary>
        private const string namespacePreparedForLinQToXml = "{http://schemas.openxmlformats.org/wordprocessingml/2006/main}";
        private RPr defaultRPr;
        private PPr defaultPPr;
        private Style style;
        private RPr styleRPr;
        private PPr stylePPr;
        private TableStyleProperty styleTblStylePr;
        private const string foundCommentIdsSerializationFileName = "foundCommentIds";
        /// <summary>
        /// Null until UpdateDocumentXmlFilename finds the main part; while it is null,
        /// ChangeDocumentName leaves paths as they are.
        /// </summary>
        private string documentXmlFileName;
        /// <summary>
        /// Stays null until OpenDocument runs, and GetNextChar dereferences it, so reading requires
        /// a prior OpenDocument call.
        /// </summary>
        private ProgressHandler progressHandler = null;
        private int linearizationDepth;
        private int currentLinearizationLevel;

        private bool insideTOC = false;
        RelationshipContainer relationshipContainer;
        PreviewCreator previewCreator;
        DrawingMLHelper drawingMLHelper;
        SkipRangeHelper skipRangeHelper;
        int wordProcessingIdCounter;
        int fldCharDepthCounter;
        bool isAnyInlineNumberingImported;
        bool insideIndex = false;
        bool insideReferences = false;
        bool isPartOfChainFilter = false;
        DocumentExportInfo docExportInfo;
        List<TranslationRowImpl> rows;
        private const string dummyFontName = "dummyFontNameS4jtl3v3s";
        private bool catalogsLoaded;

        /// <summary>
        /// Forwards to drawingMLHelper, which OpenDocument creates anew on each call, so the bag is
        /// reachable only after OpenDocument and a bag set before a later OpenDocument call does
        /// not carry over to the new helper.
        /// </summary>
        public RemovedNamespaceBag RemovedNamespaces
        {
            set { drawingMLHelper.RemovedNamespaces = value; }
            get { return drawingMLHelper.RemovedNamespaces; }
        }

        /// <summary>
        /// The name must match the embedded resource's full manifest name;
        /// GetManifestResourceStream returns null when no resource of that name exists.
        /// </summary>
        public Stream GetDefaultNamespaceResourceStream()
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "RentaZo.DocConverters.DOCX.Resources.DefaultNamespaces.xml");
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            get { return this.configuration; }
            // Any configuration that is not a DOCXConverterConfiguration throws. A valid one is
            // copied into the existing object through CopyData instead of replacing the reference,
            // so code already holding this.configuration sees the new values.
            set
            {
                if (!(value is DOCXConverterConfiguration))
                {
                    throw new Exception("Unexpected configuration");
                }
                this.configuration.CopyData(value);
            }
        }

        public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

        /// <summary>
        /// Returns the 2014 chartex namespace when chartEx is true and the 2006 DrawingML chart
        /// namespace otherwise.
        /// </summary>
        public static string GetChartNSURI(
            bool chartEx)
        {
            if (chartEx)
                return "http://schemas.microsoft.com/office/drawing/2014/chartex";
            else
                return "http://schemas.openxmlformats.org/drawingml/2006/chart";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return (config is DOCXConverterConfiguration);
        }

        /// <summary>
        /// Progress is refreshed before every character. CurrentStepProgress is set first so that
        /// the Progress value read next already includes the framework's current XML position.
        /// </summary>
        public override char GetNextChar()
        {
            this.progressHandler.CurrentStepProgress = this.framework.XmlProgress;
            base.ProgressN = this.progressHandler.Progress;

            return framework.GetNextChar();
        }

        /// <summary>
        /// The framework fills the tag, and any tag whose name begins with the case-sensitive
        /// prefix "struct" aborts the import with an exception. The framework must therefore never
        /// deliver structural tags through the inline tag path.
        /// </summary>
        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            ExITag tag = this.framework.FillTag(tagToBeFilled);
            if (tag.Name.StartsWith("struct"))
            {
                throw new Exception("Structural tags should not be inline.");
            }
            return tag;
        }

        public override ExChangeTrackInfo FillChangeTrackInfo(ExChangeTrackInfo ctInfoToBeFilled)
        {
            return this.framework.FillChangeTrackInfo(ctInfoToBeFilled);
        }

        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            // Choosing GlobalOptions for track-change export raises MinRequiredVersion to the
            // track-changes minimum; the other export types leave it unchanged.
            if (configuration.TrackChangesExportType == OpenXMLTrackChangesExportType.GlobalOptions)
            {
                this.MinRequiredVersion = RentaZo.Common.ServerMinVersions.TrackChanges_MinReqVersion;
            }

            this.ResetFilterBeforeImport();
            isPartOfChainFilter = importTask.ImportOptions.IsPartOfChainFilter;
            // When the import is part of a chain and the configuration ignores local formatting,
            // only a localized warning is logged and the import continues.
            if (isPartOfChainFilter && configuration.IgnoreLocalFormattingInChain)
            {
                this.progressListener.LogWarningLocalized(RentaZo.Common.ExceptionMessageSources.DocConverter, "DocConverter.IgnoreLocalFormatting");
            }
            // The framework is created first because PreviewCreator receives it, and the progress
            // handler gets CreatePreview as its callback.
            this.framework = new OpenXMLFramework(this, filePath, false);
            this.previewCreator = new PreviewCreator(this, framework, filePath, ProgressListener);
            this.progressHandler = new ProgressHandler(this.CreatePreview);
            this.drawingMLHelper = new DrawingMLHelper(this.LanguagePair, false, false);
            this.skipRangeHelper = new SkipRangeHelper();
            this.transfiles = this.framework.OpenDocument(new System.Collections.ObjectModel.ReadOnlyCollection<ImportTask>(importTask.EmbeddedObjects), importTask.StorageFolder, ProgressListener);
            // This must run after framework.OpenDocument has unpacked [Content_Types].xml into the
            // temporary folder and before ChangeDocumentName is used below.
            UpdateDocumentXmlFilename();
            List<string> fileListInDocumentOrder = new List<string>();
            // This local list shadows the field of the same name for the rest of the method, so
            // each Contains below is a List lookup on a copy.
            List<string> transfiles = new List<string>(this.transfiles);
            List<string> headerFiles = new List<string>();
            List<string> footerFiles = new List<string>();
            List<string> chartFiles = new List<string>();
            List<string> dgmDataFiles = new List<string>();
            List<string> drawingFiles = new List<string>();

            // Parts are grouped by substring, so "word\header1.xml" lands in headerFiles and
            // "word\charts\chart2.xml" in chartFiles, while a path such as
            // "word\charts\colors1.xml" matches none of the five tests and is left out of all
            // groups.
            foreach (string s in transfiles)
            {
                if (s.Contains("word" + Path.DirectorySeparatorChar + "header"))
                {
                    headerFiles.Add(s);
                }
                if (s.Contains("word" + Path.DirectorySeparatorChar + "footer"))
                {
                    footerFiles.Add(s);
                }
                if (s.Contains("word" + Path.DirectorySeparatorChar + "charts" + Path.DirectorySeparatorChar + "chart"))
                {
                    chartFiles.Add(s);
                }
                if (s.Contains("word" + Path.DirectorySeparatorChar + "diagrams" + Path.DirectorySeparatorChar + "data"))
                {
                    dgmDataFiles.Add(s);
                }
                if (s.Contains("word" + Path.DirectorySeparatorChar + "drawings" + Path.DirectorySeparatorChar + "drawing"))
                {
                    drawingFiles.Add(s);
                }
            }
            // If the content types name the main part "/word/main.xml", documentXmlFileName is
            // "main" and documentxml becomes "word\main.xml"; without that entry it stays
            // "word\document.xml".
            string documentxml = ChangeDocumentName("word" + Path.DirectorySeparatorChar + "document.xml");

            // FixCommentRanges rewrites the main part on disk inside the temporary folder, before
            // the list below is handed to the progress handler.
            if (transfiles.Contains(documentxml))
            {
                //fix built in OLE Comment ranges
                DOCXPreprocessor.FixCommentRanges(System.IO.Path.Combine(this.framework.TemporaryFolder, documentxml));
            }

            // The list is a sequence of entries, not a set, and the same part can appear many
            // times. Each of the TOC and index options that is turned off adds one extra leading
            // entry for the main part.
            if (!configuration.ImportTOC && transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            if (!configuration.ImportIndex && transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            // Only with ImportOnlyIfCompatible is an extra pass of main part, headers and footers
            // added at the front.
            if (configuration.CompatibilityHandling == OpenXMLFramework.CompatibilityHandlingDuringImport.ImportOnlyIfCompatible)
            {
                if (transfiles.Contains(documentxml))
                    fileListInDocumentOrder.Add(documentxml);

                foreach (string s in headerFiles)
                    fileListInDocumentOrder.Add(s);

                foreach (string s in footerFiles)
                    fileListInDocumentOrder.Add(s);
            }
            // The loop body runs twice, adding the same run of main part, headers, footers,
            // endnotes, footnotes and drawings each time.
            for (int i = 0; i < 2; i++)
            {
                if (transfiles.Contains(documentxml))
                    fileListInDocumentOrder.Add(documentxml);

                foreach (string s in headerFiles)
                    fileListInDocumentOrder.Add(s);

                foreach (string s in footerFiles)
                    fileListInDocumentOrder.Add(s);

                if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                    fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "endnotes.xml");

                if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                    fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "footnotes.xml");

                foreach (string s in drawingFiles)
                    fileListInDocumentOrder.Add(s);
            }

            if (transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "comments.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "comments.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "endnotes.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "footnotes.xml");

            foreach (string s in headerFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in footerFiles)
                fileListInDocumentOrder.Add(s);

            if (configuration.NumberingFormatImportType != DOCXNumberingFormatImportType.DoNotImportNumberingFormat)
                if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "numbering.xml"))
                    fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "numbering.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "styles.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "styles.xml");

            if (transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            foreach (string s in headerFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in footerFiles)
                fileListInDocumentOrder.Add(s);

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "comments.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "comments.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "endnotes.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "footnotes.xml");

            if (transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            foreach (string s in headerFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in footerFiles)
                fileListInDocumentOrder.Add(s);

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "comments.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "comments.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "endnotes.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "footnotes.xml");

            // Chart and diagram-data parts first appear only here, after several passes over the
            // text parts.
            foreach (string s in chartFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in dgmDataFiles)
                fileListInDocumentOrder.Add(s);

            if (transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            foreach (string s in headerFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in footerFiles)
                fileListInDocumentOrder.Add(s);

            if (transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            foreach (string s in headerFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in footerFiles)
                fileListInDocumentOrder.Add(s);

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "comments.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "comments.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "endnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "endnotes.xml");

            if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "footnotes.xml"))
                fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "footnotes.xml");

            foreach (string s in chartFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in dgmDataFiles)
                fileListInDocumentOrder.Add(s);

            if (transfiles.Contains(documentxml))
                fileListInDocumentOrder.Add(documentxml);

            foreach (string s in footerFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in headerFiles)
                fileListInDocumentOrder.Add(s);

            foreach (string s in drawingFiles)
                fileListInDocumentOrder.Add(s);

            if (configuration.NumberingFormatImportType != DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline)
            {
                if (transfiles.Contains("word" + Path.DirectorySeparatorChar + "numbering.xml"))
                    fileListInDocumentOrder.Add("word" + Path.DirectorySeparatorChar + "numbering.xml");
            }

            // Base MaxProgress and ProgressN are read only after the handler knows the file list,
            // so the totals include every entry.
            this.progressHandler.SetPreprocessableFiles(this.framework.TemporaryFolder, fileListInDocumentOrder.ToArray(), 12, 15);
            base.MaxProgress = this.progressHandler.MaxProgress;
            base.ProgressN = this.progressHandler.Progress;

            // ProcessFiles runs once the handler is set up; ExtendRemovedNamespaces then runs
            // after it and before the XML converter is initialized.
            this.ProcessFiles();

            ExtendRemovedNamespaces();

            this.framework.InitializeXMLConverter(this.ProgressListener);

            // The count returned by StartXmlImport is handed to HandleFileOpened, so the import
            // has already started when OpenDocument returns.
            int total = this.framework.StartXmlImport();
            this.progressHandler.HandleFileOpened(total);
        }

        /// <summary>
        /// Extends the removed namespaces with some common stuff.
        /// </summary>
        private void ExtendRemovedNamespaces()
        {
            // Each name is added only if absent, so entries already in the bag for "cmt" or "br"
            // are kept as they are.
            EnsureWordDefaultNamespace(drawingMLHelper.RemovedNamespaces, "cmt");
            EnsureWordDefaultNamespace(drawingMLHelper.RemovedNamespaces, "br");
        }

        /// <summary>
        /// Makes sure a default word namespace handling is defined for the given tag name.
        /// </summary>
        internal static void EnsureWordDefaultNamespace(RemovedNamespaceBag removedNamespaces, string tagLocalName)
        {
            // An existing entry for the name is left untouched, so repeated calls add nothing
            // after the first.
            if (!removedNamespaces.ContainsKey(tagLocalName))
            {
                RemovedNamespaceElement rne = new RemovedNamespaceElement(new RemovedNamespaceObject(tagLocalName, WordProcessingMLNSURI, "w"));
                rne.AddAttribute(new RemovedNamespaceObject("*", WordProcessingMLNSURI, "w"));

                removedNamespaces.RemoveNamespaceFromTag(rne);
            }
        }

        /// <summary>
        /// Every occurrence of "document.xml" in the path is replaced; for example, with
        /// documentXmlFileName "document2", "word\document.xml" becomes "word\document2.xml".
        /// </summary>
        internal string ChangeDocumentName(string relativePath)
        {
            if (documentXmlFileName != null)
                relativePath = relativePath.Replace("document.xml", documentXmlFileName + ".xml");
            return relativePath;
        }

        private void UpdateDocumentXmlFilename()
        {
            // Without [Content_Types].xml the method returns early and documentXmlFileName keeps
            // its current value.
            if (!FileSystem.File.Exists(Path.Combine(this.framework.TemporaryFolder, "[Content_Types].xml")))
            {
                return;
            }

            string type = "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main";

            using (Stream stream = FileSystem.File.OpenRead(Path.Combine(this.framework.TemporaryFolder, "[Content_Types].xml")))
            using (StreamReader streamReader = new StreamReader(stream))
            using (XmlTextReader xmlTextReader = new XmlTextReader(streamReader))
            {
                // With a null resolver the reader does not fetch external resources such as DTDs
                // referenced by the file.
                xmlTextReader.XmlResolver = null;
                // Nodes are read one at a time, and the first element whose ContentType contains
                // the main-document type and that also has a PartName wins. Contains lets the
                // value carry a suffix such as "+xml".
                while (!xmlTextReader.EOF)
                {
                    xmlTextReader.Read();

                    if (xmlTextReader.NodeType == XmlNodeType.Element
                        && xmlTextReader.MoveToAttribute("ContentType")
                        && xmlTextReader.Value.Contains(type)
                        && xmlTextReader.MoveToAttribute("PartName"))
                    {
                        // A PartName of "/word/document.xml" yields "document"; only the file name
                        // without folder or extension is kept.
                        documentXmlFileName = Path.GetFileNameWithoutExtension(xmlTextReader.Value);
                        return;
                    }
                }
            }
        }

        public override bool PostProcessSegmentCollections(List<TranslationRowImpl> rows, EmbeddedMatchCollection embeddedMatches, LabelTransformationDictionary labelTransformationDictionary, ExternalPreviewInfo externalPreviewInfo = null)
        {
            // With comments imported as RenraTorment, the base handling is skipped entirely and
            // embeddedMatches, labelTransformationDictionary and externalPreviewInfo are not used.
            // The result is true only when at least one row's source holds a "cmt" tag.
            if (this.configuration.ImportComments && configuration.CommentImportType == DOCXCommentImportType.RenraTorment)
            {
                // Only source tags are checked, so a "cmt" tag present only in a target does not
                // count.
                bool hadComment = rows.Any(r => r.Source.ITags.Any(t => t.Name.Equals("cmt")));
                if (hadComment)
                {
                    ImportCommentsHelper.GetRowsWithComments(rows, this.configuration);
                    return true;
                }
                return false;
            }
            // For every other comment setting the base handling applies, and externalPreviewInfo
            // is passed on.
            return base.PostProcessSegmentCollections(rows, embeddedMatches, labelTransformationDictionary, externalPreviewInfo);
        }
    }
}
