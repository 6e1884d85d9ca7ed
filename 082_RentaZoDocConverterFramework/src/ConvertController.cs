/*
 * Wraps one document converter and drives both directions of its work: reading a document into
 * segment collections and writing segments back to a file. A constructor picks the converter,
 * either given directly or chosen by a factory from a filter name, an XML setting or the file
 * path. It sets NotSupportedFile when no usable converter remains. Configure then gives the
 * converter the marker characters, language pair and working paths, and wires a SegmentBuilder
 * whose segment events land in the collection being filled. The order of calls is construction,
 * then Configure, then any number of imports and exports, and ClearAndReleaseDocConverter when
 * done. Plain import decodes the converter's character stream here, while TTX import lets the
 * converter parse the file and report segment pairs back.
 */
namespace RentaZo.DocConverterFramework
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Text;

    using RentaZo.Common;
    using RentaZo.Common.Application;
    using RentaZo.DocConverterFramework.Sdk;
    using IDocumentConverter = IConvertControllerDocumentConverter;
    using SegmentBuilder = RentaZo.DocConverterFramework.Legacy.SegmentBuilder;
    using SegmentCreatedEventHandler = RentaZo.DocConverterFramework.Legacy.SegmentCreatedEventHandler;
    using SegmentPartCreatedEventHandler = RentaZo.DocConverterFramework.Legacy.SegmentPartCreatedEventHandler;
    using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager;
    using RentaZo.TranslationEnvironment;
    using System.Threading;
    using System.Windows.Forms;

    #endregion


    public class ConvertController
    {
        #region Delegates
        /// <summary>
        /// Signature of doImport, so a plain import can run through ExecInBackgroundWithProgress.
        /// </summary>
        private delegate void ConvertDelegate(string filepath, SegmentCollection segmentCollection, bool source);
        /// <summary>
        /// Signature for a TTX export run through ExecTTXExportInBackgroundWithProgress.
        /// </summary>
        private delegate void ConvertTTXExportDelegate(string filepath, SegmentCollection segmentCollectionSource, SegmentCollection segmentCollectionTarget, bool source);
        #endregion


        //Chars
        #region ConvertController escape char constant
        public const char ConvertControllerEscapeCharacter = '\xE033';
        /// <summary>
        /// Marker characters shared with the converter, which Configure hands over. In the
        /// converter's output each marker except EOFChar follows ConvertControllerEscapeCharacter,
        /// and doImport decodes that pair into a SegmentBuilder call.
        /// </summary>
        public const char SegmentPartBreakChar = '\xE020';  //Separator for Trados import
        public const char SegmentPartStrongBreakChar = '\xE023';  //Separator for Trados import
        public const char SegmentBreakChar = '\xE021';      //Separator for Trados import
        public const char NoSegmentChar = '\xE022';         //Separator for Trados import
        /// <summary>
        /// The NUL character ends the stream that GetNextChar delivers, both in the main loop and
        /// right after an escape character.
        /// </summary>
        public const char EOFChar = '\x00';                     //Separator for Trados import
        public const char BoldStartChar = '\xE000';         //Separator for Trados import
        public const char BoldEndChar = '\xE001';           //Separator for Trados import
        public const char ItalicStartChar = '\xE002';       //Separator for Trados import
        public const char ItalicEndChar = '\xE003';         //Separator for Trados import
        public const char UnderlineStartChar = '\xE004';    //Separator for Trados import
        public const char UnderlineEndChar = '\xE005';      //Separator for Trados import
        public const char InlineTagOpenChar = '\xE010';     //Separator for Trados import
        public const char InlineTagCloseChar = '\xE011';    //Separator for Trados import
        public const char InlineTagOpenCloseChar = '\xE012';//Separator for Trados import
        public const char RightLoLeftRunStartChar = '\xE034';
        public const char RightLoLeftRunEndChar = '\xE035';  
        /// <summary>
        /// These two markers switch the source flag in doImport for the rest of the document, so
        /// later FinishSegment calls segment by source-language or target-language rules.
        /// </summary>
        public const char UseSourceLanguageRulesForSegmentationChar = '\xE030';
        public const char UseTargetLanguageRulesForSegmentationChar = '\xE031';

        /// <summary>
        /// Returns true for each of the 19 marker constants declared above, NUL included, and false
        /// for every other character. Callers can use it to tell text from markers.
        /// </summary>
        public static bool IsConvertControlCharacter(char c)
        {
            return (c == ConvertController.BoldEndChar ||
                c == ConvertController.BoldStartChar ||
                c == ConvertController.EOFChar ||
                c == ConvertController.InlineTagCloseChar ||
                c == ConvertController.InlineTagOpenChar ||
                c == ConvertController.InlineTagOpenCloseChar ||
                c == ConvertController.ItalicEndChar ||
                c == ConvertController.ItalicStartChar ||
                c == ConvertController.UnderlineEndChar ||
                c == ConvertController.UnderlineStartChar ||
                c == ConvertController.NoSegmentChar ||
                c == ConvertController.SegmentBreakChar ||
                c == ConvertController.SegmentPartStrongBreakChar ||
                c == ConvertController.SegmentPartBreakChar ||
                c == ConvertController.ConvertControllerEscapeCharacter ||
                c == ConvertController.UseSourceLanguageRulesForSegmentationChar ||
                c == ConvertController.UseTargetLanguageRulesForSegmentationChar ||
                c == ConvertController.RightLoLeftRunStartChar || 
                c == ConvertController.RightLoLeftRunEndChar);
        }
        #endregion

        // consts
        private const int MaxAllowedSegmentLength = 8192;   // MQ-2035

        // fields
        private IDocumentConverter documentConverter;
        /// <summary>
        /// Created anew by each Configure call. It collects characters and tags into segments and
        /// raises EventSegmentCreated for each finished one.
        /// </summary>
        public SegmentBuilder segmentBuilder;
        /// <summary>
        /// The collection currently being filled. doImport and doTTXImport set it to the caller's
        /// collection, and HandleSegmentCreated and HandleSegmentPairCreated add to it.
        /// </summary>
        private SegmentCollection segments;
        /// <summary>
        /// Right-hand collection for TTX imports, which stays index-aligned with segments while
        /// importFormatIsTTX is true.
        /// </summary>
        private SegmentCollection segmentsRight;
        /// <summary>
        /// Set by ImportTTXDocument and cleared by ImportDocument. It decides whether
        /// HandleSegmentCreated also adds a placeholder to segmentsRight.
        /// </summary>
        private bool importFormatIsTTX;
        /// <summary>
        /// May be null, and both setStatusText and HandleProgressChange then do nothing.
        /// </summary>
        private IProgressListener progressListener;
        /// <summary>
        /// Set only by Configure. Every import and export method throws InvalidOperationException
        /// while it is false.
        /// </summary>
        private bool isConfigured;

        /// <summary>
        /// True when construction left no converter. The full constructor then skips Configure, and
        /// ImportDocument throws.
        /// </summary>
        public bool NotSupportedFile;

        private ProgressForm progressForm;

        /// <summary>
        /// Created only when the constructor has to choose the converter itself, and null when one
        /// is passed in.
        /// </summary>
        private ConvertControllerConverterFactory dcf;
        /// <summary>
        /// Write-only. The value is stored in progressForm.
        /// </summary>
        public ProgressForm ProgressForm
        {
            set
            {
                this.progressForm = value;
            }
        }

        /// <summary> Constructor for the ConvertController.
        /// Pass either filterNameUsedForImport or filterXmlConfigString, but never both.
        /// Pass either converter or filterNameUsedForImport or filterXmlConfigString, but never more than one.
        /// </summary>
        public ConvertController(string filePath, string workingDirectory, string workingFileName, LanguagePair lp, ISegmentMatcher sm, bool displayMessageBoxIfDocFormatNotSupported, IProgressListener progressListener, IDocumentConverter converter, string filterNameUsedForImport, string filterXmlConfigString, bool CreatePreviewAllowed, bool isAlignmentImport)
            : this(filePath, converter, filterNameUsedForImport, filterXmlConfigString, displayMessageBoxIfDocFormatNotSupported, CreatePreviewAllowed, isAlignmentImport)
        {
            // With no converter, Configure would dereference null, so an unsupported file stays
            // unconfigured.
            if (this.NotSupportedFile)
            {
                return;
            }
            Configure(workingDirectory, workingFileName, lp, sm, progressListener, isAlignmentImport);
        }

        /// <summary> Constructor for the ConvertController that selects the converter without configuring it.
        /// Pass either filterNameUsedForImport or filterXmlConfigString, but never both.
        /// Pass either converter or filterNameUsedForImport or filterXmlConfigString, but never more than one.
        /// </summary>
        public ConvertController(string filePath, IDocumentConverter converter, string filterNameUsedForImport, string filterXmlConfigString, bool displayMessageBoxIfDocFormatNotSupported, bool CreatePreviewAllowed, bool isAlignmentImport)
        {
            // Decision table when no converter is given: a filter name alone selects by name, an
            // XML string alone selects by setting, neither selects by file path, and both throw.
            // For example, ("x.docx", null, "Word", null) calls GetConverterByFilterName("Word").
            if (converter == null)
            {
                this.dcf = new ConvertControllerConverterFactory();
                if (filterNameUsedForImport != null && filterXmlConfigString == null)
                {
                    this.documentConverter = this.dcf.GetConverterByFilterName(filterNameUsedForImport);
                }
                else if (filterNameUsedForImport == null && filterXmlConfigString != null)
                {
                    this.documentConverter = this.dcf.GetConverterByXmlSetting(filterXmlConfigString);
                }
                else if (filterNameUsedForImport == null && filterXmlConfigString == null)
                {
                    this.documentConverter = this.dcf.GetConverter(filePath);
                }
                else
                {
                    throw new ArgumentException("Either filterXmlConfigString or filterNameUsedForImport has to be null.");
                }
            }
            else
            {
                // With an explicit converter, a filter name is allowed only if it equals
                // converter.FilterName. Any XML string is rejected.
                if (filterNameUsedForImport != null && converter.FilterName != filterNameUsedForImport)
                {
                    throw new ArgumentException("If converter is not null, filterNameUsedForImport has to be null, or has to match the filter name of the converter.");
                }

                if (filterXmlConfigString != null)
                {
                    throw new ArgumentException("If converter is not null, filterXmlConfigString has to be null.");
                }

                this.documentConverter = converter;
            }

            if(this.documentConverter != null)
            {
                this.documentConverter.CreatePreview = CreatePreviewAllowed;
                // Configure copies UserNameInProject again, so a value set on the controller after
                // construction still reaches the converter.
                this.documentConverter.UserNameInProject = this.UserNameInProject;

                // In server-side import/export mode a converter without server-side support is
                // dropped, and the file is then treated as unsupported.
                if ((GlobalApplicationData.ServerSideImportExport == true) && (!this.documentConverter.SupportsServerSideOperations))
                {
                    this.documentConverter = null;
                }
            }
            if (this.documentConverter == null)
            {
                // When a message is wanted, interactive sessions show an error box.
                // Non-interactive sessions throw with the same text instead, so NotSupportedFile
                // is not set on that path.
                if (displayMessageBoxIfDocFormatNotSupported)
                {
                    // MQ-3438: IDS_DOCUMENT_CONVERTER_NOT_FOUND - No suitable document converter found.
                    string caption = RentaZoResourceManager.Instance.GetString("DocConverterFramework.ConvertController.ConverterNotFound.Caption");
                    string text = RentaZoResourceManager.Instance.GetString("DocConverterFramework.ConvertController.ConverterNotFound.Text");
                    if (!GlobalApplicationData.RunningInNonInteractiveEnvironment)
                    {
                        MessageBoxEx.ShowInvokeMainForm(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        throw new Exception(text);
                    }

                    this.NotSupportedFile = true;
                    return;
                }
            }
            // Reached when no message was requested. The file is flagged silently so the caller
            // can check NotSupportedFile.
            if (this.documentConverter == null)
            {
                this.NotSupportedFile = true;
            }
        }

        /// <summary>
        /// It is sufficient to configure a convert-controller only once and then handle all documents with it.
        /// </summary>
        public void Configure(string workingDirectory, string workingFileName, LanguagePair lp, ISegmentMatcher sm, IProgressListener progressListener, bool isAlignmentImport)
        {
            // Precondition: the constructor found a converter, or this line throws on null. Each
            // call creates a new SegmentBuilder and adds another OnProgressChanged subscription,
            // so one call per controller is enough.
            this.progressListener = progressListener;
            this.documentConverter.SetProgressListener(progressListener);

            // Hands over the marker characters that doImport expects to find in the stream the
            // converter emits.
            this.documentConverter.SegmentPartBreakChar = SegmentPartBreakChar;
            this.documentConverter.SegmentBreakChar = SegmentBreakChar;
            this.documentConverter.EOFChar = EOFChar;
            this.documentConverter.BoldStartChar = BoldStartChar;
            this.documentConverter.BoldEndChar = BoldEndChar;
            this.documentConverter.ItalicStartChar = ItalicStartChar;
            this.documentConverter.ItalicEndChar = ItalicEndChar;
            this.documentConverter.UnderlineStartChar = UnderlineStartChar;
            this.documentConverter.UnderlineEndChar = UnderlineEndChar;
            this.documentConverter.InlineTagOpenChar = InlineTagOpenChar;
            this.documentConverter.InlineTagCloseChar = InlineTagCloseChar;
            this.documentConverter.InlineTagOpenCloseChar = InlineTagOpenCloseChar;
            this.documentConverter.NoSegmentChar = NoSegmentChar;
            this.documentConverter.RightLoLeftRunEndChar = RightLoLeftRunEndChar;
            this.documentConverter.RightLoLeftRunStartChar = RightLoLeftRunStartChar;
            this.documentConverter.UseSourceLanguageRulesForSegmentationChar = UseSourceLanguageRulesForSegmentationChar;
            this.documentConverter.UseTargetLanguageRulesForSegmentationChar = UseTargetLanguageRulesForSegmentationChar;

            this.documentConverter.LanguagePair = lp;
            this.documentConverter.WorkingDirectory = workingDirectory;
            this.documentConverter.WorkingFileName = workingFileName;
            this.documentConverter.IsAlignmentImport = isAlignmentImport;
            // Progress from the converter is forwarded to progressListener through
            // HandleProgressChange.
            this.documentConverter.OnProgressChanged += new ProgressChangedEventHandler(HandleProgressChange);
            this.documentConverter.UserNameInProject = this.UserNameInProject;


            // The builder is told whether the converter emits right-to-left run markers.
            this.segmentBuilder = new SegmentBuilder(sm, this.documentConverter.ProvidesRtlRuns);
            // Finished segments flow to HandleSegmentCreated, and segment parts flow back to the
            // converter.
            this.segmentBuilder.EventSegmentCreated += new SegmentCreatedEventHandler(HandleSegmentCreated);
            this.segmentBuilder.EventSegmentPartCreated += new SegmentPartCreatedEventHandler(this.documentConverter.HandleSegmentPartCreated);

            this.isConfigured = true;
        }

        /// <summary>
        /// Gets the filters that apply to this doc type in a string format usable by file open/file save
        /// dialogs. Filters are separated with bar '|' characters.
        /// </summary>
        public static string GetFileFilters(bool includeAllFiles)
        {
            // A new factory is made on each call. Only the filter string is returned, and the
            // default index and extension map are discarded.
            ConvertControllerConverterFactory dcF = new ConvertControllerConverterFactory();
            int defaultFilterIndex;
            Dictionary<int, string> fileFilterExtensions;
            string fileFilters = dcF.GetFileFilters(includeAllFiles, false, out defaultFilterIndex, out fileFilterExtensions);

            return fileFilters;
        }

        /// <summary>
        /// Returns all document converters.
        /// </summary>
        public static IDocumentConverter[] GetAllFilter()
        {
            // A new factory is made on each call, and its full list of converters is returned.
            ConvertControllerConverterFactory dcF = new ConvertControllerConverterFactory();
            return dcF.GetAllConverters();
        }

        /// <summary>
        /// Imports filepath into segmentCollection using source (true) or target (false)
        /// segmentation rules. Returns false when the import was cancelled.
        /// </summary>
        public bool ImportDocument(string filepath, SegmentCollection segmentCollection, bool source)
        {
            if (this.NotSupportedFile)
            {
                throw new InvalidOperationException("The document type is not supported.");
            }

            if (!this.isConfigured)
            {
                throw new InvalidOperationException("Call Configure before calling ImportDocument.");
            }

            // Cleared so HandleSegmentCreated fills only the left collection, even if a TTX import
            // ran earlier on this controller.
            this.importFormatIsTTX = false;

            try
            {
                doImport(filepath, segmentCollection, source);
            }
            catch
            {
                // On any exception the converter gets a chance to release what it opened, and the
                // bare throw rethrows the original exception.
                this.documentConverter.CleanupAfterException();
                throw;
            }

            return !this.documentConverter.Cancelled;
        }

        /// <summary>
        /// Import Aligned TTX Document
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="segmentCollectionSource"></param>
        /// <param name="segmentCollectionTarget"></param>
        /// <param name="source">Should we use source or target segmentation rules?</param>
        /// <param name="align"></param>
        /// <param name="statusCollection"></param>
        /// <returns></returns>
        public bool ImportTTXDocument(string filepath, SegmentCollection segmentCollectionSource, SegmentCollection segmentCollectionTarget, bool source, bool align, RentaZo.Common.TranslationStatusCollection statusCollection)
        {
            // Unlike ImportDocument, this method does not check NotSupportedFile first.
            if (!this.isConfigured)
            {
                throw new InvalidOperationException("Call Configure before calling ImportTTXDocument.");
            }

            // This flag stays set until the next ImportDocument call. Segment creation through
            // HandleSegmentCreated then also fills the right-hand collection.
            this.importFormatIsTTX = true;
            // Lets the converter call back into this controller, for example through
            // HandleSegmentPairCreated, while it parses the TTX file.
            this.documentConverter.SetController(this);
            // Segment pairs reported during the import are added to the caller's target
            // collection.
            this.segmentsRight = segmentCollectionTarget;

            try
            {
                doTTXImport(filepath, segmentCollectionSource, source, align, statusCollection);
            }
            catch (System.Exception ex)
            {
                // The converter cleans up before the exception is passed on to the caller.
                this.documentConverter.CleanupAfterException();
                throw ex;
            }

            return !this.documentConverter.Cancelled;

        }

        /// <summary> Export the segments to the document passed.</summary>
        /// <param name="filepath">Path of the exported file.</param>
        /// <param name="segmentCollection">The segments.</param>
        /// <param name="configuration">The configuration</param>
        /// <param name="docExportInfo">The document export information.</param>
        public bool ExportDocument(string filepath, SegmentCollection segmentCollection, DocumentConverterConfigurationBase configuration, DocumentExportInfo docExportInfo)
        {
            if (!this.isConfigured)
            {
                throw new InvalidOperationException("Call Configure before calling ExportDocument.");
            }

            // The configuration is stored on the converter before export, so it stays in effect
            // for later calls.
            this.documentConverter.Configuration = configuration;

            // The converter does all of the writing. The return value reflects only whether it was
            // cancelled.
            this.documentConverter.ExportDocument(segmentCollection, filepath, docExportInfo);

            return !this.documentConverter.Cancelled;
        }

        /// <summary>
        /// Export the Aligned TTX document
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="segmentCollectionSource"></param>
        /// <param name="segmentCollectionTarget"></param>
        /// <param name="configuration">The configuration</param>
        /// <param name="docExportInfo">The document export information.</param>
        /// <returns></returns>
        public bool ExportTTXDocument(string filepath, SegmentCollection segmentCollectionSource, SegmentCollection segmentCollectionTarget, TranslationStatusCollection statusCollection, DocumentConverterConfigurationBase configuration, DocumentExportInfo docExportInfo)
        {
            if (!this.isConfigured)
            {
                throw new InvalidOperationException("Call Configure before calling ExportTTXDocument.");
            }

            // Configuration and user name are refreshed on the converter just before this export.
            this.documentConverter.Configuration = configuration;
            this.documentConverter.UserNameInProject = this.UserNameInProject;

            this.documentConverter.ExportTTXDocument(segmentCollectionSource, segmentCollectionTarget, filepath, statusCollection, configuration, docExportInfo);

            return !this.documentConverter.Cancelled;
        }

        /// <summary>
        /// Gets or sets the string that stands for the username in removed tracked changes. Should not contain more than 256 characters.
        /// </summary>
        public string UserNameInProject { get; set; }

        /// <summary>
        /// Exports plain text without any rule files.
        /// </summary>
        public bool ExportToPlainText(string filepath, SegmentCollection segmentCollection)
        {
            if (!this.isConfigured)
            {
                throw new InvalidOperationException("Call Configure before calling ExportToPlainText.");
            }

            // No configuration is set here, so the converter uses whatever it already holds.
            this.documentConverter.ExportToPlainText(segmentCollection, filepath);

            return !this.documentConverter.Cancelled;
        }

        /// <summary>
        /// Handles a created segment.
        /// </summary>
        /// <param name="segment">The created segment</param>
        public void HandleSegmentCreated(Segment segment)
        {
            // Handles EventSegmentCreated from the SegmentBuilder. Precondition: segments is set,
            // which happens only inside doImport or doTTXImport.
            this.segments.Add(segment);

            if (this.importFormatIsTTX)
            {
                // For TTX imports each left segment gets an empty right segment with the ID of its
                // first part and the same EnterForcedEnd, keeping both collections the same
                // length. The segment must have at least one part.
                Segment newSegment = new Segment(segment.SegmentParts[0].PartID);
                newSegment.EnterForcedEnd = segment.EnterForcedEnd;
                this.segmentsRight.Add(newSegment);
            }
        }

        /// <summary>
        /// Converters call this during a TTX import to add a finished source/target pair. If no
        /// right-hand collection was set, one is created and kept in segmentsRight.
        /// </summary>
        public void HandleSegmentPairCreated(Segment segmentLeft, Segment segmentRight)
        {

            // Creating the collection on demand lets the Add calls below succeed without a target
            // collection from the caller.
            if(this.segmentsRight == null)
            {
                this.segmentsRight = new SegmentCollection();
            }
            this.segments.Add(segmentLeft);
            this.segmentsRight.Add(segmentRight);
        }




        /// <summary>
        /// Reads the converter's output one character at a time. Plain characters go to the
        /// SegmentBuilder as text, and an escape character plus one more character is decoded as a
        /// marker.
        /// </summary>
        private void doImport(string filepath, SegmentCollection segmentCollection, bool source)
        {
            char nextChar;
            StringBuilder currentString = new StringBuilder();
            // Set by NoSegmentChar. While true, the next segment finish passes true as the third
            // FinishSegment argument and clears it. For example, "A", esc+NoSegment, "B",
            // esc+SegmentBreak calls FinishSegment(true,source,true) twice and leaves the flag
            // false.
            bool segmentBreakCharFound = false;

            // HandleSegmentCreated adds to this field, so finished segments land in the caller's
            // collection.
            this.segments = segmentCollection;

            setStatusText(RentaZoResourceManager.Instance.GetString("Common.Opening"));
            this.documentConverter.OpenDocument(filepath);

            setStatusText(RentaZoResourceManager.Instance.GetString("Common.Reading"));

            ITag currentTag = null;
            // Counts inline tags since the last segment finish, and each finish resets it to 0.
            int inlineTagCounter = 0;

            // Index of the first segment added since the last flush. Each flush runs
            // CreateSegmentsFromITagsOfRange over that range and then moves the index to the end.
            // For example, with the index at 10 and Count at 13, it processes segments 10 to 12
            // and the index becomes 13.
            int currentFirstTranslatableSegmentIndex = 0;


            // The converter may already be cancelled after opening. Returning here skips
            // ImportFinished and leaves any text in the builder unfinished, which also holds for
            // the check inside the loop.
            if(this.documentConverter.Cancelled)
            {
                this.documentConverter.Cancel();
                return;
            }

            while ((nextChar = this.documentConverter.GetNextChar()) != EOFChar)
            {
                if(this.documentConverter.Cancelled)
                {
                    this.documentConverter.Cancel();
                    return;
                }

                // The check runs before the next character is handled, so after 512 inline tags
                // the segment is closed on the following character. A pending NoSegment flag is
                // honoured and cleared.
                if(inlineTagCounter == 512)
                {
                    if (segmentBreakCharFound)
                    {
                        segmentBuilder.FinishSegment(true, source, true);
                        segmentBreakCharFound = false;
                    }
                    else
                    {
                        segmentBuilder.FinishSegment(false, source, false);
                    }

                    inlineTagCounter = 0;
                    // create segments from ranges started
                    segmentBuilder.CreateSegmentsFromITagsOfRange(this.segments, currentFirstTranslatableSegmentIndex, this.segments.Count - currentFirstTranslatableSegmentIndex);
                    currentFirstTranslatableSegmentIndex = this.segments.Count;
                }

                // MQ-2035
                if (this.segmentBuilder.CharacterCount >= ConvertController.MaxAllowedSegmentLength && !this.documentConverter.IgnoreMaxAllowedSegmentLength)
                {
                    this.segmentBuilder.FinishSegment(segmentBreakCharFound, source, segmentBreakCharFound);
                    segmentBreakCharFound = false;

                    inlineTagCounter = 0;
                    // create segments from ranges started
                    segmentBuilder.CreateSegmentsFromITagsOfRange(this.segments, currentFirstTranslatableSegmentIndex, this.segments.Count - currentFirstTranslatableSegmentIndex);
                    currentFirstTranslatableSegmentIndex = this.segments.Count;
                }

                if (nextChar == ConvertController.ConvertControllerEscapeCharacter)
                {
                    // An escape character just before EOF ends the loop without adding anything.
                    nextChar = this.documentConverter.GetNextChar();
                    if( nextChar == EOFChar )
                        break;

                    switch (nextChar)
                    {
                        case ConvertController.NoSegmentChar:

                            // Closes the current segment and sets the flag, so the segment
                            // finished next is handled in no-segment mode.
                            this.segmentBuilder.FinishSegment(true, source, true);
                            segmentBreakCharFound = true;
                            inlineTagCounter = 0;
                            // create segments from ranges started
                            segmentBuilder.CreateSegmentsFromITagsOfRange(this.segments, currentFirstTranslatableSegmentIndex, this.segments.Count - currentFirstTranslatableSegmentIndex);
                            currentFirstTranslatableSegmentIndex = this.segments.Count;

                            break;
                        case ConvertController.SegmentPartBreakChar:
                            // Marks a part boundary inside the current segment without finishing
                            // it.
                            segmentBuilder.SegmentPartBreakRead(segmentBreakCharFound, currentString.Length);
                            break;
                        case ConvertController.SegmentBreakChar:
                            // Either way the segment ends. The third argument carries and consumes
                            // the no-segment flag set by NoSegmentChar.
                            if(segmentBreakCharFound)
                            {
                                this.segmentBuilder.FinishSegment(true, source, true);
                                segmentBreakCharFound = false;
                            }
                            else
                            {
                                this.segmentBuilder.FinishSegment(true, source, false);
                            }
                            inlineTagCounter = 0;
                            // create segments from ranges started
                            segmentBuilder.CreateSegmentsFromITagsOfRange(this.segments, currentFirstTranslatableSegmentIndex, this.segments.Count - currentFirstTranslatableSegmentIndex);
                            currentFirstTranslatableSegmentIndex = this.segments.Count;

                            break;
                        case ConvertController.BoldStartChar:
                            segmentBuilder.BoldStart(0);
                            break;
                        case ConvertController.BoldEndChar:
                            segmentBuilder.BoldEnd();
                            break;
                        case ConvertController.ItalicStartChar:
                            segmentBuilder.ItalicStart(0);
                            break;
                        case ConvertController.ItalicEndChar:
                            segmentBuilder.ItalicEnd();
                            break;
                        case ConvertController.UnderlineStartChar:
                            segmentBuilder.UnderlineStart(0);
                            break;
                        case ConvertController.UnderlineEndChar:
                            segmentBuilder.UnderlineEnd();
                            break;
                        case ConvertController.InlineTagOpenChar:
                            // The tag starts at the builder's current position, and the converter
                            // fills in the rest of the tag's data before the builder records it.
                            currentTag = new ITag(ITagType.Start, segmentBuilder.Position);
                            currentTag = this.documentConverter.FillTag(currentTag);
                            segmentBuilder.InlineTagRead(currentTag, segmentBreakCharFound, currentString.Length);
                            inlineTagCounter ++;
                            break;
                        case ConvertController.InlineTagCloseChar:
                            currentTag = new ITag(ITagType.End, segmentBuilder.Position);
                            currentTag = this.documentConverter.FillTag(currentTag);
                            segmentBuilder.InlineTagRead(currentTag, segmentBreakCharFound, currentString.Length);
                            inlineTagCounter ++;
                            break;
                        case ConvertController.InlineTagOpenCloseChar:
                            currentTag = new ITag(ITagType.StartEnd, segmentBuilder.Position);
                            currentTag = this.documentConverter.FillTag(currentTag);
                            segmentBuilder.InlineTagRead(currentTag, segmentBreakCharFound, currentString.Length);
                            inlineTagCounter ++;
                            break;
                        case ConvertController.UseSourceLanguageRulesForSegmentationChar:
                            // Changes the local source flag, which later FinishSegment calls in
                            // this import use, including the final ones after the loop.
                            source = true;
                            break;
                        case ConvertController.UseTargetLanguageRulesForSegmentationChar:
                            source = false;
                            break;
                        case RightLoLeftRunStartChar:
                            segmentBuilder.RightToLeftRunStart();
                            break;
                        case RightLoLeftRunEndChar:
                            segmentBuilder.RightToLeftRunEnd();
                            break;
                        case ConvertController.ConvertControllerEscapeCharacter:
                            // This is useful to be able to include the character defined as ConvertControllerEscapeCharacter.
                            segmentBuilder.AddChar(nextChar);
                            break;
                        default:
                            // Any other character after an escape is reported as a noncritical
                            // exception, and the character itself is dropped.
                            AsyncProcessingBase.ProcessingNoncriticalException.Throw( "ConvertConrolerEscapeChar used in a wrong way.");
                            break;
                    }
                }
                else
                {
                    segmentBuilder.AddChar(nextChar);
                }
            }

            // A no-segment flag still pending at end of input closes the open segment in that
            // mode.
            if (segmentBreakCharFound)
            {
                segmentBuilder.FinishSegment(true, source, true);
                segmentBreakCharFound = false;
            }

            // Finishes whatever text remains after the last break.
            segmentBuilder.FinishSegment(false, source, false);

            setStatusText(RentaZoResourceManager.Instance.GetString("Common.Closing"));

            // Called only when the whole stream has been read without cancellation.
            this.documentConverter.ImportFinished();
        }


        private void doTTXImport(string filepath, SegmentCollection segmentCollection, bool source, bool align, RentaZo.Common.TranslationStatusCollection statusCollection)
        {
            // The converter parses the file itself in ImportTTXDocument, and segments it reports
            // through the controller are added to this collection.
            this.segments = segmentCollection;

            setStatusText(RentaZoResourceManager.Instance.GetString("Common.Opening"));
            this.documentConverter.OpenDocument(filepath);

            setStatusText(RentaZoResourceManager.Instance.GetString("Common.Reading"));
            this.documentConverter.ImportTTXDocument(filepath, source, align, statusCollection);


            setStatusText(RentaZoResourceManager.Instance.GetString("Common.Closing"));
            this.documentConverter.ImportFinished();
        }
        
        private void ExecTTXExportInBackgroundWithProgress(ConvertTTXExportDelegate dlgt, string filepath, SegmentCollection segmentCollectionSource, SegmentCollection segmentCollectionTarget, String progressCaption, bool source)
        {
            // BeginInvoke runs the delegate on a thread-pool thread. This thread polls every 100
            // ms and pumps window messages with DoEvents so the UI keeps responding, and EndInvoke
            // rethrows any exception from the worker.
            IAsyncResult ar = dlgt.BeginInvoke(filepath, segmentCollectionSource, segmentCollectionTarget, source, null, null);

            while (!ar.IsCompleted)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }

            dlgt.EndInvoke(ar);
        }
        /// <summary>
        /// Same polling pattern as the TTX variant, for the plain import delegate signature.
        /// </summary>
        private void ExecInBackgroundWithProgress(ConvertDelegate dlgt, string filepath, SegmentCollection segmentCollection, String progressCaption, bool source)
        {
            IAsyncResult ar = dlgt.BeginInvoke(filepath, segmentCollection, source, null, null);

            while (!ar.IsCompleted)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }

            dlgt.EndInvoke(ar);
        }

        /// <summary>
        /// Only sets the converter's Cancelled flag. doImport checks it before each character, and
        /// each public import and export method returns false when it is set.
        /// </summary>
        public void HandleCancel()
        {
            if ( this.documentConverter != null )
                this.documentConverter.Cancelled = true;
        }

        /// <summary>
        /// Forwards converter progress as given, and does nothing without a listener.
        /// </summary>
        private void HandleProgressChange(int maxProgress, int progress) 
        {
            if (this.progressListener == null)
            {
                return;
            }
            this.progressListener.HandleProgressChange(maxProgress, progress);
        }

        /// <summary>
        /// Returns null after ClearAndReleaseDocConverter.
        /// </summary>
        public IDocumentConverter DocumentConverter
        {
            get
            {
                return this.documentConverter;
            }
        }

        /// <summary>
        /// Unsubscribes the handlers that Configure added. Removing with a new delegate works
        /// because delegates compare equal by target and method. It then drops the builder and
        /// converter and forces a garbage collection.
        /// </summary>
        public void ClearAndReleaseDocConverter()
        {
            if ( this.segmentBuilder != null )
            {
                this.segmentBuilder.EventSegmentCreated -= new SegmentCreatedEventHandler(HandleSegmentCreated);
                if ( this.documentConverter != null )
                this.segmentBuilder.EventSegmentPartCreated -= new SegmentPartCreatedEventHandler(this.documentConverter.HandleSegmentPartCreated);
            }
            this.segmentBuilder = null;
            if( this.documentConverter != null )
                this.documentConverter.OnProgressChanged -= new ProgressChangedEventHandler(HandleProgressChange);
            this.documentConverter = null;
            System.GC.Collect();
        }

        /// <summary>
        /// Status texts come from resource strings, and nothing is shown without a listener.
        /// </summary>
        private void setStatusText(string text)
        {
            if (this.progressListener == null)
            {
                return;
            }
            this.progressListener.HandleStatusChange(text);
        }
    }
}
