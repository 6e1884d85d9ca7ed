/*
 * Converts the entries of an SDLTM translation memory file into TMEntry objects and hands them to
 * listeners through events, so the parser itself stores nothing. ParseFile, entryCount,
 * currentEntryNumber, skippedEntries and sourceFile come from SdltmParserBase. Import raises
 * PhaseStarted and ImportStarted, then EntryImported and SectionProcessed for each entry, then
 * PhaseFinished, and finally ImportFinished. Each entry's serialized source and target XML is
 * turned into a Segment by CreateSegmentFromSdltmEntry. ImportResult is never assigned here, so a
 * caller must set it before GetFinalMessage reads it. A saved parser state carries only the entry
 * count, which InitFromState copies back.
 */
using System;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.Import
{
    public class TMSdltmParser : SdltmParserBase, ITMParser
    {
        protected IProgressContext progressContext;
        protected TMGlobalInfo info;
        protected string defaultAuthor;
        /// <summary>
        /// This behavior goes out with ImportStarted: new properties and new pick-list values are
        /// added as they are, and values whose property type does not fit are discarded.
        /// </summary>
        protected TMStorageBehavior tmStorageBehavior =
            TMStorageBehavior.CreateImport(
              TMNewPropertyBehavior.AddAsItIs,
              TMNewPickListValueBehavior.AddAsItIs,
              TMBadPropertyTypeBehavior.Discard);

        public TMSdltmParser(TMGlobalInfo info, string file, string defaultAuthor) : base(file)
        {
            this.info = info;
            this.defaultAuthor = defaultAuthor;
        }

        #region ITMParser Members
        /// <summary>
        /// Triggered when the import is started.
        /// </summary>
        public event ParseStartedEventHandler ImportStarted;
        /// <summary>
        /// Triggered when processing has finished.
        /// </summary>
        public event ParseFinishedEventHandler ImportFinished;
        /// <summary>
        /// Triggered when a new entry has been parsed.
        /// </summary>
        public event EntryParsedEventHandler EntryImported;
        /// <summary>
        /// Triggered when the parser finished with a subsection.
        /// </summary>
        public event SectionProcessedEventHandler SectionProcessed;
        /// <summary>
        /// A new processing phase has been started
        /// </summary>
        public event PhaseStartedEventHandler PhaseStarted;
        /// <summary>
        /// A processing phase has been finished
        /// </summary>
        public event PhaseFinishedEventHandler PhaseFinished;
        /// <summary>
        /// Gets the number of processing phases.
        /// </summary>
        public int Phases { get { return 1; } }

        public void SetProgressContext(IProgressContext progressContext)
        {
            this.progressContext = progressContext;
        }

        /// <summary>
        /// There is no separate pre-processing step, so this always reports it as done.
        /// </summary>
        public bool PreProcessingFinished
        {
            get { return true; }
        }

        /// <summary>
        /// No log file is written, so the path is always null.
        /// </summary>
        public string LogFilePath
        {
            get { return null; }
        }

        public bool FastBulkMethodNeeded
        {
            // Only counts above 10000 trigger the bulk path, so 10000 entries give false and 10001
            // give true; entryCount must already be set, for example by InitFromState.
            get { return entryCount > 10000; }
        }

        public TMImportResult ImportResult
        {
            get; set;
        }

        /// <summary>
        /// Builds the summary shown after an import; ex is read only when success is false, and
        /// ImportResult must not be null.
        /// </summary>
        public string GetFinalMessage(bool success, Exception ex)
        {
            StringBuilder txtBuilder = new StringBuilder();

            // Header
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.1.SDLTM"),
                RentaZoResourceManager.Instance.GetTrickyString(success ? "TM.ImportFinalMessage.Success" : "TM.ImportFinalMessage.Failed")));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.2"), info.Name));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.3"), sourceFile));
            txtBuilder.AppendLine("------------------------------------------------------------------------");
            // The total and skipped counts come from the parser's own counters, while the other
            // figures come from ImportResult as filled in by the consumer.
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.4.SDLTM"), entryCount));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.5"), ImportResult.EntriesImported));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.6"), ImportResult.TMNewEntries));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.61"), ImportResult.TMExistingChanged));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.62"), ImportResult.TMExistingKept));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.7.SDLTM"), skippedEntries));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.9"), ImportResult.SkippedUndefinedCustomFieldOrVal));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.10"), ImportResult.SkippedBadCustomValue));
            txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.11"), ImportResult.FailedTMError));

            // Fail
            if (!success)
            {
                txtBuilder.AppendLine();
                txtBuilder.AppendLine();
                txtBuilder.AppendLine(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.FailedDetails"));
                txtBuilder.AppendLine(ex.ToString());
            }
            else
            {
                // The timing line is added only for successful imports that used the bulk path.
                if (FastBulkMethodNeeded)
                {
                    txtBuilder.AppendLine("------------------------------------------------------------------------");
                    // Seconds are turned into milliseconds per entry: time1 = 5 and entries1 =
                    // 2000 give 5 * 1000 / 2000 = 2.5 ms; when both are zero the figure is 0
                    // rather than the NaN of 0/0.
                    double msPerEntry1 = ImportResult.time1 == 0 && ImportResult.entries1 == 0 ? 0d : (double)ImportResult.time1 * 1000 / ImportResult.entries1;
                    double msPerEntry2 = ImportResult.time2 == 0 && ImportResult.entries2 == 0 ? 0d : (double)ImportResult.time2 * 1000 / ImportResult.entries2;
                    txtBuilder.AppendLine(string.Format("P: {0}/{1}s  ({2:F2} ms/entry)   C: {3}/{4}s  ({5:F2} ms/entry)", ImportResult.time1, ImportResult.entries1, msPerEntry1, ImportResult.time2, ImportResult.entries2, msPerEntry2));
                    txtBuilder.AppendLine("------------------------------------------------------------------------");
                }
            }

            if (ImportResult.ErrorsWarnings.Count > 0)
            {
                txtBuilder.AppendLine();
                txtBuilder.AppendLine();
                txtBuilder.AppendLine("------------------------------------------------------------------------");
                txtBuilder.AppendLine(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.Details"));
                txtBuilder.AppendLine("------------------------------------------------------------------------");
                txtBuilder.AppendLine();
                foreach (TMImportLogProblem logProblem in ImportResult.ErrorsWarnings)
                {
                    // Each problem becomes one line: its line number right-aligned in 8
                    // characters, a label (Failed, Skipped, or Warning for any other kind) and the
                    // exception message.
                    txtBuilder.AppendLine(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TM.ImportFinalMessage.DetailsLine"),
                        string.Format("{0,8}", logProblem.LineNumber),
                        RentaZoResourceManager.Instance.GetTrickyString(
                        logProblem.Problem == TMImportLogProblem.ProblemType.Failed ? "TM.ImportFinalMessage.Details.Failed" :
                        (logProblem.Problem == TMImportLogProblem.ProblemType.Skipped ? "TM.ImportFinalMessage.Details.Skipped" : "TM.ImportFinalMessage.Details.Warning")),
                        logProblem.Exception.Message));
                }
            }

            return txtBuilder.ToString();
        }

        /// <summary>
        /// Starts the import.
        /// </summary>
        public void Import()
        {
            // The finally block raises ImportFinished even when parsing throws, while
            // PhaseFinished is raised only after every entry has been read.
            try
            {
                if (PhaseStarted != null) PhaseStarted(this, RentaZoResourceManager.Instance.GetString("TM.Import.SDLTM.Step"), true);

                // Send initial event!
                if (ImportStarted != null) ImportStarted(this, tmStorageBehavior);
                foreach (var sdltmEntry in ParseFile())
                {
                    var sourceSegment = CreateSegmentFromSdltmEntry(sdltmEntry.Source);
                    var targetSegment = CreateSegmentFromSdltmEntry(sdltmEntry.Target);

                    // Both dates are stored in UTC, and the entry is created with Roles.Nobody and
                    // both boolean flags false.
                    TMEntry entry = new TMEntry(sourceSegment, targetSegment, false, false, Roles.Nobody, sdltmEntry.ChangeDate.ToUniversalTime(), sdltmEntry.ChangeUser, sdltmEntry.CreateDate.ToUniversalTime(), sdltmEntry.CreateUser);

                    // An entry reaches listeners only if both segments exist, the source has
                    // non-blank text or inline tags, and the target has non-empty text or tags;
                    // the target text is not trimmed, so whitespace alone passes.
                    if (entry.SourceSegment != null && entry.TargetSegment != null)
                    {
                        if (!string.IsNullOrEmpty(entry.SourceSegment.FinalView.PlainText.Trim()) || entry.SourceSegment.FinalITags.Length > 0)
                        {
                            // HACK: sometimes it segment becomes empty
                            if (!string.IsNullOrEmpty(entry.TargetSegment.FinalView.PlainText) || entry.TargetSegment.FinalITags.Length > 0)
                            {
                                if (EntryImported != null)
                                    EntryImported(this, entry, currentEntryNumber);
                            }
                        }
                    }
                    // Progress is reported for every entry, filtered or not; the 100L keeps the
                    // product in long arithmetic, so entry 250 of 1000 gives 25.
                    if (SectionProcessed != null) SectionProcessed(null, (int)(100L * currentEntryNumber / entryCount));
                }
                if (PhaseFinished != null) PhaseFinished(this, true);

            }
            finally
            {
                if (ImportFinished != null) ImportFinished(this);
            }
        }
        #endregion

        /// <summary>
        /// Create a Segment from a SDLTM entry
        /// </summary>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static Segment CreateSegmentFromSdltmEntry(string segment)
        {
            // The input must be XML holding an Elements element whose children are all elements;
            // only Text and Tag children add content, any other names are passed over.
            var builder = new SegmentBuilder();

            // Load serialized segment
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in the segment XML are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(segment);

            foreach (XmlElement segmentElement in doc.GetElementsByTagName("Elements")[0].ChildNodes)
            {
                if (segmentElement.Name == "Text")
                {
                    // The first child's text is used; the character with code 30 becomes a space,
                    // and the text is then split on tabs.
                    string myTestSegment = segmentElement.FirstChild.InnerText;
                    char segmentSeparator = Convert.ToChar(30);
                    myTestSegment = myTestSegment.Replace(segmentSeparator, ' ');
                    var parts = myTestSegment.Split('\t');
                    for (int i = 0; i < parts.Length; ++i)
                    {
                        // Line breaks of any style inside a part become single spaces, so the
                        // segment text has no line breaks.
                        parts[i] = parts[i].Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                    }
                    if (parts.Length == 1)
                    {
                        builder.AppendString(parts[0]);
                    }
                    else
                    {
                        // Between parts a structural tag is inserted, but never twice at the same
                        // builder length, so an empty part adds no second tag; "a\t\tb" gives a,
                        // tag, b, and the last part is never followed by a tag.
                        int prevPosition = -1;

                        for (int i = 0; i != parts.Length; ++i)
                        {
                            builder.AppendString(parts[i]);
                            if (i != parts.Length - 1 && prevPosition != builder.Length)
                            {
                                builder.AppendStructuralTag();
                                prevPosition = builder.Length;
                            }
                        }
                    }
                }
                else if (segmentElement.Name == "Tag")
                {
                    // Type Start gives an opening "pt" tag, End a closing "pt" tag, and any other
                    // value a standalone "ph" tag.
                    string tagType = segmentElement.GetElementsByTagName("Type")[0].InnerText;

                    InlineTagTypes inlineTagType;
                    string inlineTagXType;
                    switch (tagType)
                    {
                        case "Start":
                            inlineTagType = InlineTagTypes.OpenTag;
                            inlineTagXType = "pt";
                            break;
                        case "End":
                            inlineTagType = InlineTagTypes.CloseTag;
                            inlineTagXType = "pt";
                            break;
                        default:
                            inlineTagType = InlineTagTypes.StandAloneTag;
                            inlineTagXType = "ph";
                            break;
                    }
                    string alignmentAnchor = "";
                    if (segmentElement.GetElementsByTagName("AlignmentAnchor").Count > 0)
                    {
                        alignmentAnchor = segmentElement.GetElementsByTagName("AlignmentAnchor")[0].InnerText;
                    }
                    // A non-empty AlignmentAnchor becomes the tag's "x" attribute for opening and
                    // standalone tags only; closing tags never carry it.
                    if (string.IsNullOrEmpty(alignmentAnchor) || inlineTagType == InlineTagTypes.CloseTag)
                    {
                        builder.AppendInlineTag(new InlineTag(inlineTagType, inlineTagXType));
                    }
                    else
                    {
                        builder.AppendInlineTag(new InlineTag(inlineTagType, inlineTagXType, new AttrValPair("x", alignmentAnchor, false)));
                    }
                }
            }


            return builder.ToSegment();
        }

        #region ITMParserState Members

        /// <summary>
        /// Initialization is left to the base class, and the method always reports success.
        /// </summary>
        public virtual bool Init()
        {
            base.InitParserBase();

            return true;
        }

        public TMParserState CreateParserState()
        {
            // The state carries only the entry count, so a restored parser can use it without
            // counting the entries again.
            return new SdltmParserState(entryCount);
        }

        public void InitFromState(TMParserState state)
        {
            // A null state throws ArgumentNullException and a state of any other type throws
            // ArgumentException; only entryCount is restored, no other counter.
            if (state == null) throw new ArgumentNullException("state");
            SdltmParserState sdltmParserState = state as SdltmParserState;
            if (sdltmParserState == null) throw new ArgumentException("state is expected to be of type SdltmParserState");
            entryCount = sdltmParserState.EntryCount;
        }

        /// <summary>
        /// Marked serializable so the state can be saved and loaded with the .NET serializer
        /// between runs.
        /// </summary>
        [Serializable]
        internal class SdltmParserState : TMParserState
        {
            public int EntryCount;

            public SdltmParserState(int entryCount)
            {
                EntryCount = entryCount;
            }
        }
        #endregion
    }
}
