/*
 * Recognises bilingual segment markup inside RTF text while a document is imported, and writes
 * that markup back around translated text on export. On import the caller feeds keywords to
 * ProcessKeyword and plain texts to Process together with one shared buffer, and Process matches
 * the end of that buffer against the ordered rule list built in Init. A matching rule can strip
 * markup from the buffer and the import plain-text list, append marker strings in its place, queue
 * ExITag objects in ITagQueue, and move the TradosBilingState machine between none, source, target
 * and embedded. On export, ProcessExport and ExportSpecialITag use the same state field to emit
 * the hidden source text, the markup groups, the target text and footnotes. Init must run before
 * any other call, because it creates the lists, the marker strings and the rules.
 */
namespace RentaZo.DocConverters.MSWord {
    using Bridarix.Utils;
    using RentaZo;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.Languages;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Keeps its state between calls, so one instance has to see the keywords, texts and export
    /// pairs in document order; several handlers read what an earlier call left in specialPTs,
    /// lastMatchedWildcard or footnoteGroups.
    /// </summary>
    public class TradosRTFHelper {
        /// <summary>
        /// Process takes the first rule whose pattern, group style and state test all pass, so the
        /// position of a rule in this list decides which rule wins when several could match.
        /// </summary>
        private System.Collections.Generic.List<TradosRTFRule> Rules;
        /// <summary>
        /// Also kept in a field of its own so that Process can recognise it by reference: it is
        /// used as the fallback for listtext groups, and its matches are ignored unless unsegmented
        /// content is to be left out.
        /// </summary>
        private TradosRTFRule RuleDoNotImportUnsegmentedContent;
        
        // Public:
        public TradosBilingState TradosBilingState;
        /// <summary>
        /// The state before the last change. A rule whose change state is TradosBilingState.last
        /// makes Process swap this field with TradosBilingState rather than overwrite it, so the
        /// earlier state comes back.
        /// </summary>
        public TradosBilingState TradosBilingStateLast;
        /// <summary>
        /// True while internal-tag text is being gathered across several plain texts;
        /// ProcessKeyword only turns a tab keyword into a literal tab while it is set.
        /// </summary>
        public bool insideITag;
        
        /// <summary>
        /// Plain texts that belong to one internal tag or one embedded block spread over several
        /// texts. The end handlers rebuild the whole tag from these, then clear the list.
        /// </summary>
        private System.Collections.Generic.List<PlainText> specialPTs;
        
        /// <summary>
        /// Buffer length just after the embedded-start pattern matched. specEmbeddedTargetEnd
        /// begins its content three characters before this position, so the opening pattern is
        /// taken along with the content.
        /// </summary>
        private int lastEmbeddedStartBufferPos;
        private Group lastEmbeddedStartGroup;
        private Group lastEmbeddedFnSource;
        /// <summary>
        /// The character one before the end of the buffer when the embedded block opened. Process
        /// substitutes it for the apostrophe in wildcard patterns, so a closing pattern only
        /// matches with the same character as its opening; specEmbeddedTargetEnd resets it to null.
        /// </summary>
        private char? lastMatchedWildcard;
        /// <summary>
        /// Copy of the flag last passed to Process or NotifySpecialFormatStyleChange.
        /// ProcessKeyword and specInternalTagEnd read it because they do not receive the flag
        /// themselves.
        /// </summary>
        private bool DoNotImportUnsegmentedContent;
        
        /// <summary>
        /// Marker strings that are appended to the buffer in place of removed markup. Each is the
        /// same prefix character followed by its own second character, and all are set in Init.
        /// </summary>
        private string StrInlineTagOpenClose;
        private string StrInlineTagOpen;
        private string StrInlineTagClose;
        private string StrSegmentPartBreak;
        private string StrSegmentPartBreakMQ;
        private string StrSegmentBreak;
        private string StrBoldStart;
        private string StrBoldEnd;
        private string StrItalicStart;
        private string StrItalicEnd;
        private string StrUnderlineStart;
        private string StrUnderlineEnd;
        private string StrSuperscriptStart;
        private string StrSuperscriptEnd;
        private string StrSubscriptStart;
        private string StrSubscriptEnd;
        private string StrEndOfFile;
        
        /// <summary>
        /// The second characters of the marker strings plus the shared prefix. The array is passed
        /// to buffer.endsWith and also serves as the base trim set in specEmbeddedTargetEnd.
        /// </summary>
        private char[] CharBufferMarkers;
        
        /// <summary>
        /// When false, specBilingBorder stores "0" as the TMHitRate value in place of the digits
        /// read from the buffer.
        /// </summary>
        public bool ImportMatchRateFromBiling;
        /// <summary>
        /// Init does not create this list. specInternalTagEnd removes the collected internal-tag
        /// texts from it, so it has to be assigned before an internal tag that spans collected
        /// texts closes.
        /// </summary>
        public System.Collections.ArrayList PlainTexts;
        /// <summary>
        /// Inserted after the \v keyword of every hidden source fragment; when null, the fragment
        /// gets no extra code.
        /// </summary>
        public string BilingualSourceColorCode;
        /// <summary>
        /// Init sets this to -1 and Process adds one on each switch from none to source, so after
        /// the first segment has opened it reads 0.
        /// </summary>
        public int ProcessedBilingualSegmentsNum;
        /// <summary>
        /// Set by every footnote and embedded-block handler, whichever rule fired.
        /// </summary>
        public bool ContainsFootnote;
        
        /// <summary>
        /// Keywords copied into every markup group and footnote wrapper that the export creates, so
        /// the list must be filled before ProcessExport or ExportSpecialITag runs with the helper
        /// enabled.
        /// </summary>
        public List<SmartKeyword> Styletw4winMarkCode;
        public List<SmartKeyword> Styletw4winInternalCode;

        // Data stored for backups during export.
        private Group exportCopyGroupFirst;
        /// <summary>
        /// Slot index and character index of the label inside the first source plain text.
        /// RecursiveClone uses them to find the same spot inside the clone.
        /// </summary>
        private int exportCopyGroupPTidx;
        private int exportCopyGroupPTcharidx;
        /// <summary>
        /// Label of the first source part; RecursiveClone compares it with the label of the last
        /// source part.
        /// </summary>
        private string exportCopyGroupFirstLabel;
        /// <summary>
        /// The first source item of the current segment and the hidden fragment that replaces it.
        /// Both are reset when a segment opens and are filled only once per segment.
        /// </summary>
        private RTFDomItem exportFirstSourceTextItemOriginal;
        private RTFDomItem exportFirstSourceTextItemReplace;
        /// <summary>
        /// Maps each hidden source fragment to a plain text that carries its label. The map is
        /// passed to RecursiveClone and is only cleared when Init runs again.
        /// </summary>
        private System.Collections.Generic.Dictionary<RTFFragment, PlainText> exportCopyDict;
        /// <summary>
        /// Keyword lists that the cloning and splitting predicates compare by KeywordBase alone, so
        /// a keyword's parameter has no effect on the test.
        /// </summary>
        private System.Collections.Generic.List<SmartKeyword> exportSkipCloningKeywordsList;
        private System.Collections.Generic.List<SmartKeyword> exportSkipSplittingKeywordsList;
        /// <summary>
        /// Footnote groups detached on the source side, kept in order. Target-side footnotes take
        /// them from the front, so the nth target footnote is paired with the nth source footnote.
        /// </summary>
        private List<Group> footnoteGroups;
        /// <summary>
        /// Source footnote tag whose content ExportSpecialITag later writes as hidden text in front
        /// of the target footnote.
        /// </summary>
        private ExITag lastSourceFNItag;
        /// <summary>
        /// Items seen while in source state. They are marked to be skipped, and are shown again if
        /// the segment closes without any target content.
        /// </summary>
        public List<RTFDomItem> sourceSideItems;
        /// <summary>
        /// Set by Process when text outside mark groups appears in target state, and cleared
        /// whenever a segment closes.
        /// </summary>
        private bool hadTargetSideContentInLastSegment;

        private bool enabled;

        /// <summary>
        /// Tags produced on import in the order their markers enter the buffer; callers read them
        /// through ITagQueue.
        /// </summary>
        private Queue<ExITag> itagQueue;

        /// <summary>
        /// Starts as irrevalant, so the first call to NotifySpecialFormatStyleChange never closes a
        /// pending internal tag.
        /// </summary>
        private SpecialFormatStyle currentSpecialFormatStyle = SpecialFormatStyle.irrevalant;
        /// <summary>
        /// The text most recently cut from the buffer. Process reuses it as the content of the
        /// plain text it adds after appending a replacement.
        /// </summary>
        private string removedText = "";


        /// <summary>
        /// Rebuilds every collection and the rule list, so calling it again drops pending tags,
        /// footnotes, collected texts and the copy map.
        /// </summary>
        public void Init() {			
            this.ProcessedBilingualSegmentsNum = -1;
            
			// Each marker string pairs the common prefix character with a distinct second
			// character; the list at the end of Init repeats those second characters for the
			// buffer searches.
			this.StrBoldEnd = "\uE033" + "\uE001";
            this.StrBoldStart = "\uE033" + "\uE000";
            this.StrEndOfFile = "\uE033" + "\0";
            
            this.StrInlineTagClose = "\uE033" + "\uE011";
            this.StrInlineTagOpen = "\uE033" + "\uE010";
            this.StrInlineTagOpenClose = "\uE033" + "\uE012";
            this.StrItalicEnd = "\uE033" + "\uE003";
            this.StrItalicStart = "\uE033" + "\uE002";
            this.StrSegmentBreak = "\uE033" + "\uE021";
            this.StrSegmentPartBreak = "\uE033" + "\uE020";
            this.StrSegmentPartBreakMQ = "\uE033" + "\uE040";
            this.StrUnderlineEnd = "\uE033" + "\uE005";
            this.StrUnderlineStart = "\uE033" + "\uE004";
            this.StrSuperscriptEnd = "\uE033" + "\uE037";
            this.StrSuperscriptStart = "\uE033" + "\uE036";
            this.StrSubscriptEnd = "\uE033" + "\uE039";
            this.StrSubscriptStart = "\uE033" + "\uE038";
            
            // Created before the rules because the rule delegates and specBilingBorder work on
            // this queue.
            this.itagQueue = new Queue<ExITag>();
            
            this.Rules = new List<TradosRTFRule>();
            
            this.specialPTs = new List<PlainText>();
            
            this.exportCopyDict = new Dictionary<RTFFragment, PlainText>();
            this.footnoteGroups = new List<Group>();
            this.sourceSideItems = new List<RTFDomItem>();
            
            // The guard always passes at this point, because Rules was created empty a few lines
            // above.
            if (this.Rules.Count==0) {
                // Rule list in priority order: footnote-source markup, embedded target blocks,
                // segment borders, internal tags, and finally the unsegmented-content fallback.
                this.Rules.Add(
                    new TradosRTFRule(
                        "{#>$fn",
                        true,
                        TradosBilingState.dontchangeOrIrrevalant,
                        SpecialFormatStyle.irrevalant,
                        TradosBilingState.source,
                        null,
                        null,
                        false,
                        this.specEmbeddedFNSourceStart
                        ));

                this.Rules.Add(
                    new TradosRTFRule(
                        "{#>$fn$<#}",
                        true,
                        TradosBilingState.source,
                        SpecialFormatStyle.tw4winMark,
                        TradosBilingState.source,
                        this.StrInlineTagOpenClose,
                        new string[] { "FootnoteDummy" },
                        true,
                        this.specEmbeddedFNSourceEnd
                        ));


                // Opening of an embedded block; specEmbeddedTargetStart records the buffer
                // position and the wildcard character used to match the closing pattern.
                this.Rules.Add(
                    new TradosRTFRule(
                        "{#>",
                        true,
                        TradosBilingState.embedded,
                        SpecialFormatStyle.tw4winMark,
                        TradosBilingState.target,

                        null,
                        null,
                        false,
                        this.specEmbeddedTargetStart
                        ));

                // Process replaces the apostrophe in this pattern with lastMatchedWildcard, so the
                // block only closes on the character seen when it opened.
                this.Rules.Add(
                    new TradosRTFRule(
                        "<'}",
                        true,
                        TradosBilingState.last,
                        SpecialFormatStyle.tw4winMark,
                        TradosBilingState.embedded,

                        null,
                        null,
                        false,
                        this.specEmbeddedTargetEnd
                        ));

                // A null pattern matches every buffer end, so for each text this rule applies to,
                // the search stops here; the embedded start and end rules therefore sit above it.
                this.Rules.Add(
                    new TradosRTFRule(
                        null,
                        false,
                        TradosBilingState.dontchangeOrIrrevalant,
                        SpecialFormatStyle.irrevalant,
                        TradosBilingState.embedded,
                        null,
                        null,
                        false,
                        this.specEmbeddedTargetInside
                        ));
                
                //DoubleOpenClose
                this.Rules.Add(
                    new TradosRTFRule(
                        "<0}{0>",
                        false,
                        TradosBilingState.source,
                        SpecialFormatStyle.irrevalant,
                        TradosBilingState.NOTembedded,
                        this.StrSegmentBreak+this.StrInlineTagClose+this.StrSegmentBreak + this.StrSegmentBreak +this.StrInlineTagOpen+this.StrSegmentBreak,
                        new string[] {"BilingSegment"},
                        true,
                        this.specDoubleOpenClose
                        ));
                
                // A buffer ending in "<0}{0>" also ends in "{0>", so the combined rule added just
                // above has to stay ahead of this one to be chosen.
                this.Rules.Add(
                    new TradosRTFRule(
                        "{0>",
                        false,
                        TradosBilingState.source,
                        SpecialFormatStyle.irrevalant,
                        TradosBilingState.NOTembedded,
                        this.StrSegmentBreak+this.StrInlineTagOpen+this.StrSegmentBreak,
                        new string[] {"BilingSegment"},
                        true,
                        null));

                // Same precedence reason as the rule above: "<0}" is the first half of the
                // combined pattern.
                this.Rules.Add(
                    new TradosRTFRule(
                        "<0}",
                        false,
                        TradosBilingState.none,
                        SpecialFormatStyle.irrevalant,
                        TradosBilingState.NOTembedded,
                        this.StrSegmentBreak+this.StrInlineTagClose+this.StrSegmentBreak,
                        new string[] {"BilingSegment"},
                        true,
                        null));


                // Border between the source and target sides; specBilingBorder reads the match
                // rate that stands before it in the buffer and attaches it to the queued Border
                // tag.
                this.Rules.Add(
                    new TradosRTFRule(
                        "{>",
                        false,
                        TradosBilingState.target,
                        SpecialFormatStyle.irrevalant,
                        TradosBilingState.NOTembedded,
                        this.StrSegmentBreak+this.StrInlineTagOpenClose+this.StrSegmentBreak,
                        new string[] {"Border"},
                        false,
                        this.specBilingBorder
                        ));

                // Second form of the border pattern, handled by the same method.
                this.Rules.Add(
                    new TradosRTFRule(
                        "{$>",
                        true,
                        TradosBilingState.target,
                        SpecialFormatStyle.irrevalant,
                        TradosBilingState.NOTembedded,
                        this.StrSegmentBreak+this.StrInlineTagOpenClose+this.StrSegmentBreak,
                        new string[] {"Border"},
                        false,
                        this.specBilingBorder
                        )); 
                
                // End characters of internal tags; both ">" and "]" lead to specInternalTagEnd,
                // which picks the matching start text from the end character.
                this.Rules.Add(
                    new TradosRTFRule(
                        ">",
                        false,
                        TradosBilingState.dontchangeOrIrrevalant,
                        SpecialFormatStyle.tw4winInternal,
                        TradosBilingState.dontchangeOrIrrevalant,
                        null,
                        null,
                        false,
                        this.specInternalTagEnd
                        ));

                this.Rules.Add(
                    new TradosRTFRule(
                        "]",
                        false,
                        TradosBilingState.dontchangeOrIrrevalant,
                        SpecialFormatStyle.tw4winInternal,
                        TradosBilingState.dontchangeOrIrrevalant,
                        null,
                        null,
                        false,
                        this.specInternalTagEnd
                        ));                 

                // Catch-all for text inside internal-tag groups. It comes after the two end rules,
                // because its null pattern would otherwise win over them.
                this.Rules.Add(
                    new TradosRTFRule(
                        null,
                        false,
                        TradosBilingState.dontchangeOrIrrevalant,
                        SpecialFormatStyle.tw4winInternal,
                        TradosBilingState.dontchangeOrIrrevalant,
                        null,
                        null,
                        false,
                        this.specInternalTagInside
                        ));


                // Has no pattern and no handler. Process applies it to any text that reaches the
                // end of the list unmatched, and to listtext groups outside segments.
                this.RuleDoNotImportUnsegmentedContent= new TradosRTFRule(
                        null,
                        false,
                        TradosBilingState.dontchangeOrIrrevalant,
                        SpecialFormatStyle.none,
                        TradosBilingState.none,
                        null,
                        null,
                        true,
                        null
                        );
                // Added last so that every pattern rule is tried before this one.
                this.Rules.Add(this.RuleDoNotImportUnsegmentedContent);    

            }

            // Ezek azok a kulcsszavak, melyeket nem klonozunk.
            this.exportSkipCloningKeywordsList = new System.Collections.Generic.List<SmartKeyword>();
            // Keywords that processExportGroupCloningPredicate never copies into the cloned source
            // group.
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\par"));
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\page"));
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\cell"));
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\listtext"));
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\ls"));
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\row"));
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\nestcell"));
            this.exportSkipCloningKeywordsList.Add(new SmartKeyword(@"\nestrow"));
            
            
            // Ezek azok a kulcsszavak, melyeknél nem vagyunk hajlandóak a group-ot feldarabolni.
            this.exportSkipSplittingKeywordsList = new System.Collections.Generic.List<SmartKeyword>();
            // Keywords at which processExportGroupSplittingPredicate refuses to split a group.
            this.exportSkipSplittingKeywordsList.Add(new SmartKeyword(@"\cell"));
            this.exportSkipSplittingKeywordsList.Add(new SmartKeyword(@"\page"));
            
            this.CharBufferMarkers = new char[] { '\uE001', '\uE000', '\0', '\uE011', '\uE010', '\uE012', '\uE003', '\uE002', '\uE021', '\uE020', '\uE005', '\uE004', '\uE037', '\uE036', '\uE039', '\uE038', '\uE033' };
        }

        
        /// <summary>
        /// When false, ProcessKeyword, Process and ProcessExport return at once and
        /// IsITagToBeExported lets every tag through; ExportSpecialITag still writes footnotes,
        /// through a different branch.
        /// </summary>
        public bool Enabled {
            get { return enabled;}
            set {
                this.enabled=value;
            }
        }
        

        /// <summary>
        /// Callers dequeue from this queue; specBilingBorder also dequeues and re-enqueues tags
        /// while it searches for the Border tag.
        /// </summary>
        public Queue<ExITag> ITagQueue {
            get {
                return itagQueue;
            }
        }

        
        /// <summary>
        /// Marks RTF keywords to be skipped according to the current state and group style; a tab
        /// inside an internal tag is the only keyword turned into text.
        /// </summary>
        public void ProcessKeyword(SmartKeyword skw, Group parent, ref bool handled, BridarixStringBuilder buffer) {
            if (!this.enabled)
                return;
            
            // "v" is the RTF hidden-text keyword; hidden text is not kept while the source side or
            // an embedded block is being read.
            if (skw.KeywordBase == "v") {
                if (this.TradosBilingState == TradosBilingState.source
                    || this.TradosBilingState == TradosBilingState.embedded) {
                    skw.Skip = true;
                }
            }
            
            // Recorded so that Process can show these keywords again if the segment turns out to
            // have no target text.
            if (this.TradosBilingState==TradosBilingState.source)
                this.sourceSideItems.Add(skw);

            // Keywords are always dropped in mark groups. In internal-tag groups they are dropped
            // unless the text is outside any segment and unsegmented content is being excluded.
            if (parent.SpecialFormatStyle == SpecialFormatStyle.tw4winMark
                ||
                (
                    parent.SpecialFormatStyle == SpecialFormatStyle.tw4winInternal
                    &&
                    (
                        this.TradosBilingState!=TradosBilingState.none
                        || !this.DoNotImportUnsegmentedContent
                    )
                )
            ) {
                skw.Skip=true;
                // The tab becomes a literal character both in the buffer and in specialPTs, so the
                // tag text rebuilt by specInternalTagEnd contains it; handled tells the caller the
                // keyword was consumed.
                if (skw.KeywordBase=="tab" && insideITag) {
                    this.specialPTs.Add(new PlainText("\t", 0, 0, parent));
                    buffer.Append('\t');
                    handled=true;
                }
            }
        }
        
        
        /// <summary>
        /// Called after pt's text has been appended to buffer and pt added to importPlainTexts.
        /// Process picks the first matching rule, updates the state, removes or replaces the
        /// matched text, and queues tags; plainTextPos is kept in step with every change to the
        /// buffer.
        /// </summary>
        public void Process(PlainText pt, Group group, BridarixStringBuilder buffer, ref int plainTextPos, ArrayList importPlainTexts, bool doNotImportUnsegmentedContent) {
            if (!this.enabled)
                return;

            // Stored because ProcessKeyword and specInternalTagEnd need the flag later without
            // receiving it.
            this.DoNotImportUnsegmentedContent = doNotImportUnsegmentedContent;

            // The state before the rule fires; it is compared afterwards to spot the start and the
            // end of a segment.
            TradosBilingState backupState = this.TradosBilingState;

            if (group.SpecialFormatStyle==SpecialFormatStyle.tw4winMark)
                pt.Skip=true;

            // Source-side text is marked and remembered, so it can be shown again when the segment
            // closes untranslated.
            if (TradosBilingState==TradosBilingState.source)
                pt.TradosBilingSourceSideSkip=true;

            if (this.TradosBilingState==TradosBilingState.source
                && group.SpecialFormatStyle!=SpecialFormatStyle.tw4winMark)
                this.sourceSideItems.Add(pt);

            TradosRTFRule rule=null;
            // For each rule, three tests must pass: the pattern is null or ends the buffer, the
            // group style matches or the rule ignores it, and the current state fits the rule's
            // state; the loop leaves rule at null when none passes.
            for (int i = 0; i < this.Rules.Count; i++) {
                rule=this.Rules[i];
                string pattern=rule.Pattern;
                
                // The apostrophe in wildcard patterns stands for the character captured by
                // specEmbeddedTargetStart.
                if (rule.WildcardsPattern && this.lastMatchedWildcard.HasValue && pattern.Contains("'")) {
                    pattern=pattern.Replace('\'', this.lastMatchedWildcard.Value);
                }

                if ((pattern==null || buffer.endsWith(pattern, rule.WildcardsPattern, true, this.CharBufferMarkers))
                    && (
                    ( // Allow certain rules apply to a certain special format style,
                        // or to rules that apply to all kind of special format styles (ie. normal groups)
                        rule.GroupSpecialFormatStyle == SpecialFormatStyle.irrevalant ||
                        group.SpecialFormatStyle == rule.GroupSpecialFormatStyle
                    )
                    && (
                        rule.CurrentState==TradosBilingState.dontchangeOrIrrevalant ||
                        (
                            rule.CurrentState==TradosBilingState.NOTembedded && this.TradosBilingState!=TradosBilingState.embedded
                        )
                        || this.TradosBilingState==rule.CurrentState
                    )
                    )) {
                    break;
                }

                rule = null;
            }
            
            // A listtext group outside any segment falls back to the unsegmented-content rule,
            // even when no rule matched its text.
            if (rule==null && this.TradosBilingState==TradosBilingState.none 
                && group.Keywords.Count>0 && group.Keywords[0].KeywordBase=="listtext") {
                rule=this.RuleDoNotImportUnsegmentedContent;
            }

            // Checked before the early returns, so target text counts even when no rule matched
            // it.
            if (this.TradosBilingState==TradosBilingState.target
                && group.SpecialFormatStyle!=SpecialFormatStyle.tw4winMark)
                hadTargetSideContentInLastSegment=true;

            if (rule==null)
                return;
            
            // The fallback rule has no effect unless unsegmented content is to be left out.
            if (rule==this.RuleDoNotImportUnsegmentedContent && !doNotImportUnsegmentedContent)
                return;

            // A "last" change swaps the two state fields; any other change saves the current state
            // and sets the new one.
            if (rule.ChangeState!=TradosBilingState.dontchangeOrIrrevalant) {
                if (rule.ChangeState==TradosBilingState.last)  {
                    TradosBilingState tmpbackup=this.TradosBilingStateLast;
                    this.TradosBilingStateLast=this.TradosBilingState;
                    this.TradosBilingState=tmpbackup;
                } else {
                    this.TradosBilingStateLast=this.TradosBilingState;
                    this.TradosBilingState=rule.ChangeState;
                }
            }

            // A segment has just closed. If no target text appeared since it opened, the hidden
            // source items are shown again, so the untranslated source text stays in the output.
            if (backupState!=TradosBilingState.none && this.TradosBilingState==TradosBilingState.none) {
                if (!this.hadTargetSideContentInLastSegment && this.sourceSideItems.Count>0) {
                    // We need to show the source RT! Other than tags forgotten, the last segment wasn't translated.
                    foreach (RTFDomItem sourceSideItem in this.sourceSideItems)
                        sourceSideItem.TradosBilingSourceSideSkip=false;
                }
                this.hadTargetSideContentInLastSegment=false;
            }

            // A new segment opens: the counter moves on and the items of the previous segment are
            // forgotten.
            if (backupState==TradosBilingState.none && this.TradosBilingState==TradosBilingState.source) {
                this.ProcessedBilingualSegmentsNum++;
                this.sourceSideItems.Clear();
            }
            
            // Removal has two forms: a pattern rule cuts the matched text from the buffer end,
            // while a null-pattern rule cuts the whole current text.
            if (rule.Remove) {
                if (rule.Pattern!=null) {
                    // Counts the replacement characters that areYouNotAllThatSpecial accepts,
                    // since only those occupy plain-text positions.
                    int idxNonTagReplacement=0;
                    if (rule.Replace!=null) {
                        string replacement=rule.Replace;
                        foreach (char ch in replacement)
                            if (this.areYouNotAllThatSpecial(ch))
                                idxNonTagReplacement++;
                    }

                    int idxNonTag=0;
                    string removetext=buffer.End(buffer.LastMatchLength);
                    foreach (char ch in removetext)
                        if (this.areYouNotAllThatSpecial(ch))
                            idxNonTag++;

                    this.removedText=buffer.End(buffer.LastMatchLength);
                    buffer.RemoveLast(buffer.LastMatchLength);
                    // The position drops by the counted removed characters minus the counted
                    // replacement characters; for instance, 3 counted characters removed and 1
                    // counted replacement character added move plainTextPos from 10 to 8.
                    plainTextPos=plainTextPos-(idxNonTag-idxNonTagReplacement);

                    int lengthOfBufferToRemove=idxNonTag;
                    // Whole trailing plain texts are dropped until their lengths cover the counted
                    // removed characters; a count of 3 against a last text of length 5 removes
                    // that entire text.
                    while (lengthOfBufferToRemove>0) {
                        lengthOfBufferToRemove-=((PlainText)importPlainTexts[importPlainTexts.Count-1]).Length;
                        importPlainTexts.RemoveAt(importPlainTexts.Count-1);
                    }
                } else {
                    // Both the buffer and the position shrink by the full length of the current
                    // text.
                    buffer.RemoveLast(pt.Content.Length);
                    plainTextPos=plainTextPos-pt.Content.Length;

                    if (rule==this.RuleDoNotImportUnsegmentedContent) {
                        pt.IsUnsegmentedContentNoImported=true;
                    }
                    importPlainTexts.Remove(pt);
                }
            }

            // These names are queued before the handler's own tag, so the queue holds the rule's
            // tags first and the handler's tag after them.
            if (rule.ITagNames!=null) {
                foreach (string itagname in rule.ITagNames) {
                    ExITag t=new ExITag();
                    t.Name=itagname;
                    itagQueue.Enqueue(t);
                }
            }

            if (rule.SpecialProcessITag!=null) {
                ExITag itag=rule.SpecialProcessITag(buffer, pt, ref plainTextPos, importPlainTexts);
                if (itag!=null)
                    this.itagQueue.Enqueue(itag);
            }

            // The replacement is appended after any removal, and a plain text built from
            // removedText fills one position just before plainTextPos.
            if (rule.Replace!=null) {
                buffer.Append(rule.Replace);

                PlainText ptnew=new PlainText(this.removedText, plainTextPos-1, plainTextPos-1,pt.Parent);

                if (group.SpecialFormatStyle == SpecialFormatStyle.tw4winMark)
                    ptnew.Skip=true;

                importPlainTexts.Add(ptnew);
            }
        }

        /// <summary>
        /// True for characters that take a plain-text position. The list matches charIsBufferMarker
        /// except for 57360, 57361 and 57362, which count as ordinary characters here.
        /// </summary>
        private bool areYouNotAllThatSpecial(char ch) {
            return ch!=57376 && ch!=57377 && ch!=57344 && ch!=57345 && ch!=57346
                            && ch!=57347 && ch!=57348 && ch!=57349 && ch!=57398 && ch!=57399
                            && ch!=57400 && ch!=57401 && ch!=0 && ch!=57395;
        }


        /// <summary>
        /// Called when the group style changes. When the style leaves tw4winInternal with texts
        /// still collected, the pending tag is closed here with a null text, so specInternalTagEnd
        /// uses the last collected text.
        /// </summary>
        public void NotifySpecialFormatStyleChange(SpecialFormatStyle newFormatStyle, BridarixStringBuilder buffer, ref int plainTextPos,
                    ArrayList importPlainTexts, bool doNotImportUnsegmentedContent) {

            this.DoNotImportUnsegmentedContent=doNotImportUnsegmentedContent;
            // The irrevalant start value and a style that has not changed both skip the closing
            // step.
            if (currentSpecialFormatStyle!=SpecialFormatStyle.irrevalant && currentSpecialFormatStyle!=newFormatStyle) {
                // We need to close the previous group now.
                if (currentSpecialFormatStyle==SpecialFormatStyle.tw4winInternal) {
                    if (this.specialPTs.Count>0)
                        this.specInternalTagEnd(buffer, null, ref plainTextPos, importPlainTexts);
                }
            }

            this.currentSpecialFormatStyle = newFormatStyle;
        }
        
        
        /// <summary>
        /// Adds one more BilingSegment tag after the one the rule itself queues, one for each half
        /// of the combined pattern.
        /// </summary>
        private ExITag specDoubleOpenClose(BridarixStringBuilder buffer, PlainText pt,ref int plainTextPos, ArrayList importPlainTexts) {
            ExITag t=new ExITag();
            t.Name="BilingSegment";
            return t;
        }

        /// <summary>
        /// Reads the match-rate digits in front of the border, removes that text from the buffer
        /// and the import list, and returns the queued Border tag with the rate attached.
        /// </summary>
        private ExITag specBilingBorder(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts) {
            // The search grows i backwards until the counted characters of the last i start with
            // "<}"; for a buffer ending "<}95{>" with no markers it stops at i=6.
            int i= 4;
            for (; i < buffer.Length-1 ; i++) {
                string buffBegin = "";
                foreach (char ch in buffer.End(i))
                    if (this.areYouNotAllThatSpecial(ch))	
                        buffBegin+=ch.ToString();
                if (buffBegin.StartsWith("<}"))
                    break;
            }

            // For that example this reads two characters starting at Length-4, giving "95"; the
            // digit scan below then keeps only the first run of digits.
            string val=buffer.ToString(buffer.Length-i+2,i-4);

            int digitStart = 0;
            for ( ; !Char.IsDigit(val[digitStart]); digitStart++)
                ;
            int digitCount = 0;
            for ( ; val.Length > digitStart + digitCount && Char.IsDigit(val[digitStart + digitCount]); digitCount++)
                ;
            val = val.Substring(digitStart, digitCount);

            this.removedText=buffer.End(i);
            buffer.RemoveLast(i);
            int lengthOfBufferToRemove=i;

            // Each counted character moves the position back by one and each marker character
            // lowers the import count, so the count ends up as the number of counted characters.
            foreach(char ch in this.removedText) {
                if (this.charIsBufferMarker(ch))
                    lengthOfBufferToRemove--;
                else
                    plainTextPos=plainTextPos-1;
            }

            // The "<}95{>" example moves the position back by 6 and then forward by 1, so one
            // position stays for the marker the rule appends.
            plainTextPos = plainTextPos + 1;


            while (lengthOfBufferToRemove>0) {
                lengthOfBufferToRemove-=((PlainText)importPlainTexts[importPlainTexts.Count-1]).Length;
                importPlainTexts.RemoveAt(importPlainTexts.Count-1);
            }

            // Process queues the rule's Border name before calling this handler, so a Border tag
            // is present; the tags before it are moved to the back of the queue.
            ExITag t = this.itagQueue.Dequeue();
            while (t.Name!="Border") {
                this.itagQueue.Enqueue(t);
                t=this.itagQueue.Dequeue();
            }
            
            t.Attributes=new ExAttr[] {new ExAttr()};
            t.Attributes[0].Name="TMHitRate";
            t.Attributes[0].Value = this.ImportMatchRateFromBiling ? val : "0";
            t.Attributes[0].TextHolderSegment = -1;
            return t;
        }

        /// <summary>
        /// Collects one more piece of an internal tag and takes its exported length back out of the
        /// position, since the text stays out of the segment for now.
        /// </summary>
        private ExITag specInternalTagInside(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts) {
            this.specialPTs.Add(pt);
            plainTextPos = plainTextPos - pt.Export().Length;
            insideITag=true;
            return null;
        }
        /// <summary>
        /// Rebuilds the text of an internal tag from the end of the buffer, splits it into single
        /// tags, replaces the text with one inline marker per tag, and queues a tw:it tag for each.
        /// If the text is still incomplete, the current piece is kept and the method waits for
        /// more.
        /// </summary>
        private ExITag specInternalTagEnd(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts) {
            // Skip TW-special tags.
            int i = 1;
            // If the whole buffer is markers, there is nothing to close.
            for ( ; i < buffer.Length && this.charIsBufferMarker(buffer[buffer.Length-i]); i++)
                ;
            if (i==buffer.Length)
                return null;

            string endchar = buffer[buffer.Length-i].ToString();
            // A trailing "{MQ}" is moved past, so the end character is taken from the text in
            // front of it.
            if (buffer.End(i+3).StartsWith("{MQ}")) {
                endchar = buffer[buffer.Length-i-4].ToString();
            }
            string startchar;
            // The end character picks the start text used for splitting: ">" goes with "<:", "]"
            // with "[", and anything else with "{".
            if (endchar==">")
                startchar="<:";
            else if (endchar=="]")
                startchar="[";
            else startchar = "{";

            // Skip TW-special tags...
            i = 1;
            for ( ; this.charIsBufferMarker(buffer[buffer.Length-i]); i++)
                ;
            // A null text comes from NotifySpecialFormatStyleChange; the last collected piece
            // stands in for it and its position is given back first.
            if (pt==null) {
                // Inside
                pt=specialPTs[specialPTs.Count-1];
                specialPTs.RemoveAt(specialPTs.Count-1);
                plainTextPos=plainTextPos+pt.Export().Length;
            }
            // Total length of the current piece and every collected piece, which is how many
            // counted characters to read back from the buffer.
            int length=pt.Length;
            if (specialPTs.Count>0) {
                foreach (PlainText tmppt in specialPTs)
                    length+=tmppt.Length;
            }

            //Compute content from buffer
            string actContent="";
            int numOfSpecChars=0;
            int charsRead = 1;
            // Walks backwards from before the trailing markers, skipping markers, until length
            // ordinary characters have been gathered; numOfSpecChars ends as the number of markers
            // crossed.
            while (charsRead <= length) {
                char ch=buffer[buffer.Length-charsRead-numOfSpecChars-i+1];
                if (this.charIsBufferMarker(ch)) {
                    numOfSpecChars++;
                } else {
                    actContent = ch.ToString() + actContent;
                    charsRead++;
                }
            }
            
            List<string> tagArray=new List<string>();
            BridarixStringBuilder tmp = new BridarixStringBuilder();
            bool insideQuot=false;
            int tmpt = 0;
            // Quotes switch splitting off. A tag ends at "{MQ}", at the end character, or at the
            // last character; the start text begins a new tag, and anything before it becomes a
            // tag of its own.
            foreach(char ch in actContent) {
                if (!this.charIsBufferMarker(ch))
                    tmp.Append(ch);
                if (ch=='"')
                    insideQuot=!insideQuot;
                if (!insideQuot && tmp.endsWith("{MQ}")) {
                    tagArray.Add(tmp.ToString(0,tmp.Length));
                    tmp.Length=0;
                }
                if ((!insideQuot && tmp.endsWith(endchar)) || ((tmpt == (actContent.Length - 1))&&(tmp.Length > 0))) {
                    tagArray.Add(tmp.ToString(0,tmp.Length));
                    tmp.Length=0;
                }
                if (!insideQuot && tmp.Length>startchar.Length && tmp.endsWith(startchar)) {
                    tagArray.Add(tmp.ToString(0,tmp.Length-startchar.Length));
                    tmp.Length=0;
                    tmp.Append(startchar);
                }
                tmpt++;
            }
            
            // Leftover text means the tag is not closed yet: the piece is put back with the
            // collected ones, and a later end match tries again.
            if (tmp.Length!=0) {
                specialPTs.Add(pt);
                plainTextPos=plainTextPos-pt.Export().Length;
                //We restart the brace removal in the next segment part
                return null;
            }

            // Removes the counted characters, the markers crossed, and the trailing markers.
            buffer.RemoveLast(length+numOfSpecChars+i-1);

            if (this.TradosBilingState!=TradosBilingState.none
                || !this.DoNotImportUnsegmentedContent) {
                int numOfTrashPts=0;

                for (int j = 0; j < tagArray.Count; j++) {
                    // "{MQ}" becomes a segment-part separator marker between two inline markers,
                    // with a matching pair of RentaZoSegPartSeparator tags.
                    if (tagArray[j] == "{MQ}") {
                        buffer.Append(this.StrInlineTagOpenClose);
                        buffer.Append(this.StrSegmentPartBreakMQ);
                        buffer.Append(this.StrInlineTagOpenClose);

                        ExITag t=new ExITag();
                        t.Name="RentaZoSegPartSeparator";
                        itagQueue.Enqueue(t);

                        ExITag u=new ExITag();
                        u.Name="RentaZoSegPartSeparator";
                        itagQueue.Enqueue(u);
                        pt.Skip=true;
                        numOfTrashPts++;
                    } else {
                        string itagval = tagArray[j];
                        buffer.Append(this.StrSegmentPartBreak);
                        buffer.Append(this.StrInlineTagOpenClose);
                        buffer.Append(this.StrSegmentPartBreak);

                        ExITag t=new ExITag();
                        t.Name="tw:it";
                        t.Attributes=new ExAttr[] {new ExAttr()};
                        t.Attributes[0].Name="val";
                        t.Attributes[0].Value = itagval;
                        t.Attributes[0].TextHolderSegment = -1;

                        this.itagQueue.Enqueue(t);
                    }
                }

                // The PlainText.Export returns a longer value which is subtracted too.
                plainTextPos=plainTextPos-(pt.Export().Length-(tagArray.Count-numOfTrashPts));
            } else
                plainTextPos=plainTextPos-pt.Export().Length;

            pt.End=plainTextPos-1;

            // The collected pieces leave PlainTexts, and inside segments, or when unsegmented
            // content is kept, they are also marked to be skipped.
            foreach (PlainText tmppt in specialPTs)
                PlainTexts.Remove(tmppt);

            if (TradosBilingState!=TradosBilingState.none
                || !this.DoNotImportUnsegmentedContent) {
                    foreach (PlainText tmppt in specialPTs)
                        tmppt.Skip=true;
            }

            specialPTs.Clear();
            insideITag=false;
            return null;
        }
        
        /// <summary>
        /// Drops the text that completed the footnote-start pattern, plus one more trailing import
        /// text as long as more than one remains.
        /// </summary>
        private ExITag specEmbeddedFNSourceStart(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts) {
            this.ContainsFootnote=true;

            pt.Skip=true;
            importPlainTexts.Remove(pt);

            if (importPlainTexts.Count>1) {
                importPlainTexts.RemoveAt(importPlainTexts.Count-1);
            }
            return null;
        }
        
        /// <summary>
        /// Remembers the footnote's group and narrows the text to a single position just before
        /// plainTextPos.
        /// </summary>
        private ExITag specEmbeddedFNSourceEnd(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts) {
            this.ContainsFootnote=true;
            lastEmbeddedFnSource=pt.Parent;

            pt.Start=plainTextPos-1;
            pt.End=plainTextPos;
            return null;
        }

        /// <summary>
        /// Opens an embedded block: records where its content starts and which character the
        /// closing pattern must carry, and starts a fresh collection with this text.
        /// </summary>
        private ExITag specEmbeddedTargetStart(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts) {
            this.ContainsFootnote=true;

            this.lastEmbeddedStartBufferPos=buffer.Length;
            this.lastMatchedWildcard=buffer[buffer.Length-2];

            this.lastEmbeddedStartGroup=pt.Parent;
            specialPTs.Clear();

            this.specialPTs.Add(pt);
            return null;
        }
        
        /// <summary>
        /// Texts inside the block are collected and skipped; specEmbeddedTargetEnd decides which of
        /// them stay.
        /// </summary>
        private ExITag specEmbeddedTargetInside(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts)
        {
            this.ContainsFootnote=true;
            specialPTs.Add(pt);
            pt.Skip=true;
            return null;
        }
        
        /// <summary>
        /// Takes everything from the opening pattern to the buffer end out of the buffer. Inside a
        /// footnote it becomes a Footnote tag with one inline marker; otherwise it goes back
        /// wrapped in segment-part breaks.
        /// </summary>
        private ExITag specEmbeddedTargetEnd(BridarixStringBuilder buffer, PlainText pt, ref int plainTextPos, ArrayList importPlainTexts) {
            this.ContainsFootnote = true;

            int length = buffer.Length-this.lastEmbeddedStartBufferPos + 3;
            string content = buffer.ToString(this.lastEmbeddedStartBufferPos-3, length);
            buffer.RemoveLast(length);

            // Looks for a footnote group on the way from the group where the block opened to the
            // current text's group.
            Group g = lastEmbeddedStartGroup.RecursiveFindGroup(pt.Parent, new Group.GroupCheckDelegate(delegate (Group g1) {
                return g1.IsFootNote;
            }), true);
            if (g != null) {
                int numOfSpecChars = 0;
                // Counts the characters that areYouNotAllThatSpecial accepts and moves the
                // position back by that count.
                foreach (char ch in content) {
                    if (this.areYouNotAllThatSpecial(ch))
                    {
                        numOfSpecChars++;
                        continue;
                    }
                }
                plainTextPos -= numOfSpecChars;

                // Markers, the wildcard, braces, angle brackets, '0' and spaces are trimmed from
                // both ends, leaving the inner text.
                List<char> trimChars = new List<char>(this.CharBufferMarkers);
                trimChars.Add('0');
                trimChars.Add((char)this.lastMatchedWildcard);
                trimChars.Add('<');
                trimChars.Add('>');
                trimChars.Add('}');
                trimChars.Add('{');
                trimChars.Add(' ');

                content = content.Trim(trimChars.ToArray());
                if (content!=null && content.Length > 0) {
                    // Ha footnote tartalmaz nem csak a targetben hanem a fordításban is, akkor ki kell szemezgetni
                    // a targetbõl, amit le akarunk rakni.
                    string footnote = "";
                    string nonfootnote = "";
                    int idx;

                    // Each part-break-plus-"<}" sequence splits the text: what stands before it
                    // goes to footnote, and what follows the next "{>" plus part-break goes to
                    // nonfootnote, up to the next part-break-plus-"<0}"; the loop goes on with the
                    // trimmed rest.
                    while ((idx = content.IndexOf(Convert.ToChar(57376) + "<}")) != -1) {
                        int j = 3;
                        for (; !content.Substring(idx, j).EndsWith("{>" + Convert.ToChar(57376)); j++)
                            ;

                        footnote += content.Substring(0, idx);
                        string nonfootnote1 = content.Substring(idx + j);
                        
                        if (nonfootnote1.IndexOf(Convert.ToChar(57376) + "<0}") != -1) {
                            int pos = nonfootnote1.IndexOf(Convert.ToChar(57376) + "<0}");
                            content = nonfootnote1.Substring(pos);
                            nonfootnote1 = nonfootnote1.Substring(0, pos);
                            content = content.Trim(trimChars.ToArray());
                            footnote+=" ";
                            nonfootnote+=nonfootnote1+" ";
                        } else {
                            nonfootnote+=nonfootnote1;
                            content="";
                        }
                    }

                    ExITag t = new ExITag();
                    t.Name = "Footnote";
                    t.Attributes=new ExAttr[] {new ExAttr()};
                    t.Attributes[0].Name="content";
                    t.Attributes[0].TextHolderSegment=-1;
                    // The two collected halves are joined with one separator character into a
                    // single attribute value.
                    t.Attributes[0].Value=footnote + '\uE021' + nonfootnote;
                    this.itagQueue.Enqueue(t);

                    buffer.Append(this.StrSegmentPartBreak);
                    buffer.Append(this.StrInlineTagOpenClose);
                    buffer.Append(this.StrSegmentPartBreak);
                    plainTextPos++;
                }
                // The first collected text without braces stays as the one-position placeholder of
                // the footnote; all other collected texts and the current one leave the import
                // list.
                bool first = false;
                foreach (PlainText tmppt in specialPTs) {
                    if (!first && tmppt.Content.IndexOf("{", 0) == -1 && tmppt.Content.IndexOf("}", 0) ==-1) {
                        first = true;
                        tmppt.Start=tmppt.End=plainTextPos-1;
                        tmppt.Skip = false;
                    } else {
                        importPlainTexts.Remove(tmppt);
                    }
                }
                importPlainTexts.Remove(pt);
            } else {
                buffer.Append(this.StrSegmentPartBreak);
                buffer.Append(content);
                buffer.Append(this.StrSegmentPartBreak);
                plainTextPos -= 6;
            }

            // Ends the block, so the next apostrophe pattern no longer has a character to match.
            specialPTs.Clear();
            lastMatchedWildcard=null;
            return null;
        }
        
        /// <summary>
        /// The segment and border tags only drive bilingual markup and are not written back as
        /// tags.
        /// </summary>
        public bool IsITagToBeExported(ExITag tag) {
            if (!this.enabled)
                return true;
            
            if (tag.Name=="BilingSegment" || tag.Name=="Border") {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Called once for each exported segment part. For bilingual pairs, successive calls move
        /// the state from none to source to target and back to none, emitting the opening markup,
        /// the hidden source text, the border with the match rate, the target text and the closing
        /// markup.
        /// </summary>
        public void ProcessExport(ExportPair ep, List<RTFDomItem> output, List<RTFDomItem> outputBefore, 
                List<RTFDomItem> outputAfter, MSWordConverter converter, Group actGroup, string actLNNN,
                int charIdxInPlainText, int ptSlotIdxInGroup, int ArialUnicodeMSFont, DocumentExportInfo docExportInfo) {


            if (!this.enabled)
                return;

            // The group's own codepage wins; zero means the converter default is used.
            int codepage = actGroup.Codepage!=0 ? actGroup.Codepage : converter.DefaultCodepage;
            // Only segments whose first tag is BilingSegment get the bilingual layout.
            bool isBilingualImportedSegmentPair=ep.segment.ITags.Length!=0 && ep.segment.ITags[0].Name=="BilingSegment";


            // Plain segments are written in a group carrying the target language, with whitespace
            // added before the first part and after the last part; the state is then reset.
            if (!isBilingualImportedSegmentPair) {
                // Special cases: starting space.
                if (ep.segmentPart==ep.firstSourceSP && ep.segment.StartingWS!=null)
                    output.Add( FormatRTFFragmentWithDefault(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ep.segment, true, codepage, actGroup.UC, ArialUnicodeMSFont)));

                // Normal case
                int? langCode = LanguageInfo.ToMSLangId(LanguageData.GetLocaleCodeFromIsoCode3Letter(docExportInfo.LanguagePair.Target.LangCode));
                if (langCode != null)
                    output.Add(new RTFFragment("{\\lang" + langCode + " "));
                
                else 
                    output.Add(new RTFFragment("{\\noproof "));
                
                output.Add( new RTFFragment(RTFDocumentHelper.CreateRTFOutput(ep.segment, ep.segmentPart, converter.DefaultCodepage, actGroup, this, ArialUnicodeMSFont)));

                
                output.Add( new RTFFragment("}"));
                
                
                

                // Special case: ending space.
                if (ep.segmentPart==ep.lastTargetSP && ep.segment.EndingWS!=null)
                    output.Add( FormatRTFFragmentWithDefault(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ep.segment, false, codepage, actGroup.UC, ArialUnicodeMSFont)));                
                

                this.TradosBilingState = TradosBilingState.none;
                
                return;
            }
            

            Group rootActGroup=actGroup;

            // First part of a bilingual segment: opening markup goes into outputBefore, and the
            // current group is cloned so it can be rebuilt after the source text.
            if (this.TradosBilingState==TradosBilingState.none) {
                
                Group tmpExportSrcMarkupGroup=null;
                if (ep.segmentPart==ep.firstSourceSP) {
                    if (ep.segment.StartingWS!=null && ep.segment.StartingWS.Length!=0)
                        output.Add(
                            FormatRTFFragmentWithDefault(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ep.segment, true, codepage, actGroup.UC, ArialUnicodeMSFont))
                            );

                    tmpExportSrcMarkupGroup = new Group(converter, rootActGroup, true);
                    tmpExportSrcMarkupGroup.DoesNotBelongToTheOriginalDoc=true;
                    foreach (SmartKeyword kw in this.Styletw4winMarkCode) {
                        tmpExportSrcMarkupGroup.AddKeyword(kw);
                    }                   
                    tmpExportSrcMarkupGroup.AddKeyword(new SmartKeyword(@"\noproof"){DoesNotBelongToTheOriginalDoc=true});
                    tmpExportSrcMarkupGroup.AddPlainText(new BridarixStringBuilder("{0>"), -1, false);
                    outputBefore.Add(tmpExportSrcMarkupGroup);
                }
                


                this.TradosBilingState=TradosBilingState.source;
                this.exportFirstSourceTextItemOriginal=null;
                this.exportFirstSourceTextItemReplace=null;

                // Clone the current group for later use because next we need to export the source segment part.
                this.exportCopyGroupFirst=actGroup.Clone();
                // Store the index of this test so we can paste it in the next segment in the same place.
                this.exportCopyGroupFirst.IndexInParent=actGroup.Parent.Slots.IndexOf(actGroup);

                Group HLokGroup;
                // Inside a hyperlink the whole hyperlink group is cloned, and it is placed one
                // slot after the original.
                if (actGroup.IsHyperlinkGroupOrInside(out HLokGroup)) {
                    this.exportCopyGroupFirst=HLokGroup.Clone();
                    this.exportCopyGroupFirst.IndexInParent=HLokGroup.Parent.Slots.IndexOf(HLokGroup)+1;
                }

                this.exportCopyGroupPTidx=ptSlotIdxInGroup;
                // Holds -1 when the label does not occur in that plain text.
                this.exportCopyGroupPTcharidx=((PlainText)actGroup.Slots[ptSlotIdxInGroup]).Content.IndexOf(actLNNN);
                this.exportCopyGroupFirstLabel=actLNNN;
            }

            

            // Export the source.
            if (this.TradosBilingState==TradosBilingState.source) {

                // Source text is written as hidden text, and each fragment is recorded with its
                // label for RecursiveClone.
                RTFFragment orig=FormatRTFFragmentWithSourcePrefixPostfix(RTFDocumentHelper.CreateRTFOutput(ep.segment, ep.segmentPart, converter.DefaultCodepage, actGroup, this, ArialUnicodeMSFont));
                this.exportCopyDict.Add(orig, new PlainText(actLNNN, -1, converter, actGroup.Parent));
                int? langCode = LanguageInfo.ToMSLangId(LanguageData.GetLocaleCodeFromIsoCode3Letter(docExportInfo.LanguagePair.Source.LangCode));
                if (langCode != null)
                    output.Add(new RTFFragment("{\\lang" + langCode + " "));
                else 
                    output.Add(new RTFFragment("{\\noproof "));
                
                output.Add(orig);
                
                
                
                output.Add(new RTFFragment("}"));
                
                // Only the first source fragment and its original item are kept, so RecursiveClone
                // can swap one for the other.
                if (exportFirstSourceTextItemReplace==null)
                    exportFirstSourceTextItemReplace=orig;
                if (exportFirstSourceTextItemOriginal==null)
                    exportFirstSourceTextItemOriginal=actGroup.Slots[ptSlotIdxInGroup];
            } else {
                // Export the target.
                int? langCode = LanguageInfo.ToMSLangId(LanguageData.GetLocaleCodeFromIsoCode3Letter(docExportInfo.LanguagePair.Target.LangCode));
                if (langCode != null)
                    output.Add(new RTFFragment("{\\lang" + langCode + " "));
                else 
                    output.Add(new RTFFragment("{\\noproof "));
                output.Add(FormatRTFFragmentWithTargetPrefixPostfix(RTFDocumentHelper.CreateRTFOutput(ep.segment, ep.segmentPart, converter.DefaultCodepage, actGroup, this, ArialUnicodeMSFont)));
                output.Add(new RTFFragment("}"));
            }

            // After the last source part: the border with the match rate, a \v0 that ends hidden
            // text, the part of the group after the label, and a clone of the first group that
            // receives the target text.
            if (this.TradosBilingState==TradosBilingState.source && ep.segmentPart==ep.lastSourceSP) {
                Group tmpExportSrcMarkupGroupStart=new Group(converter, rootActGroup, true);
                tmpExportSrcMarkupGroupStart.DoesNotBelongToTheOriginalDoc=true;
                foreach (SmartKeyword kw in this.Styletw4winMarkCode) {
                    tmpExportSrcMarkupGroupStart.AddKeyword(kw);
                }
                
                tmpExportSrcMarkupGroupStart.AddKeyword(new SmartKeyword(@"\noproof"){DoesNotBelongToTheOriginalDoc=true});
                tmpExportSrcMarkupGroupStart.AddPlainText(new BridarixStringBuilder("<}" + ep.matchRate + "{>"), -1, false);
                outputAfter.Add(tmpExportSrcMarkupGroupStart);

                SmartKeyword v0=new SmartKeyword(@"\v0");
                v0.DoesNotBelongToTheOriginalDoc=true;
                outputAfter.Add(v0);

                // Copy everything in between this PlainText and the next EOB PlainText. The PlainText that contained
                // the EOB PlainText should be copied as of the last EOB PlainText.
                Group toafter=actGroup.SplitForBilingualExport(ptSlotIdxInGroup, (charIdxInPlainText)+1, new RTFDomItemCopyPredicate(this.processExportGroupSplittingPredicate),
                    this.exportFirstSourceTextItemOriginal, this.exportFirstSourceTextItemReplace, actGroup.Slots[ptSlotIdxInGroup]);


                // Climbs out of field groups that contain a PAGE keyword, so the whole field is
                // cloned; the climb stops at a group that starts with the field keyword, or at the
                // root.
                while (exportCopyGroupFirst.IsInsideGroupByKeywordFast("field", 2, 3)
                    // Field potentially is containing a ... KeywordBase PAGE
                    && exportCopyGroupFirst.RecursiveFindItem(new Group.RTFDomItemCheckDelegate(delegate (RTFDomItem i) {
                        return i is SmartKeyword && ((SmartKeyword)i).Whole.Contains("PAGE");
                    }), 2, -1, false)!=null
                    // This is NOT it
                    && (!(exportCopyGroupFirst.Slots[0] is SmartKeyword) || ((SmartKeyword)exportCopyGroupFirst.Slots[0]).Whole!="field")
                    // Do not get over the top
                    && exportCopyGroupFirst.Parent!=null) {
                        exportCopyGroupFirst=exportCopyGroupFirst.Parent;
                }


                Group backActGroup=exportCopyGroupFirst.RecursiveClone(this.exportCopyGroupPTidx,this.exportCopyGroupPTcharidx,
                    actLNNN, this.exportCopyGroupFirstLabel, charIdxInPlainText, this.exportFirstSourceTextItemOriginal,
                    this.exportFirstSourceTextItemReplace, actGroup.Slots[ptSlotIdxInGroup],this.exportCopyDict,
                    new RTFDomItemCopyPredicate(this.processExportGroupCloningPredicate));


                backActGroup.Parent=rootActGroup;
                outputAfter.Add(backActGroup);

                if (toafter!=null) {
                    toafter.Parent=rootActGroup;
                    outputAfter.Add(toafter);
                }

                this.TradosBilingState=TradosBilingState.target;
                return;
            }
            

            // After the last target part: closing markup and any ending whitespace, then the state
            // returns to none for the next segment.
            if (this.TradosBilingState==TradosBilingState.target && ep.segmentPart == ep.lastTargetSP) {
                // We are currently adding the target text and this is the last slot in the group
                Group tmpExportSrcMarkupGroupLast=new Group(converter, rootActGroup, true);
                tmpExportSrcMarkupGroupLast.DoesNotBelongToTheOriginalDoc=true;
                foreach (SmartKeyword kw in this.Styletw4winMarkCode) {
                    tmpExportSrcMarkupGroupLast.AddKeyword(kw);
                }
                                
                tmpExportSrcMarkupGroupLast.AddKeyword(new SmartKeyword(@"\noproof"){DoesNotBelongToTheOriginalDoc=true});
                tmpExportSrcMarkupGroupLast.AddPlainText(new BridarixStringBuilder("<0}"), -1, false);
                outputAfter.Add(tmpExportSrcMarkupGroupLast);

                if (ep.segment.EndingWS!=null && ep.segment.EndingWS.Length!=0) {
                    RTFFragment tmpFragment=FormatRTFFragmentWithDefault(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ep.segment, false, codepage, actGroup.UC, ArialUnicodeMSFont));
                    outputAfter.Add(tmpFragment);
                }

                this.TradosBilingState=TradosBilingState.none;
            }
        }
        /// <summary>
        /// Appends when the position is at or past the end of the list, and inserts otherwise.
        /// </summary>
        private void helperInsertAt(IList insertinto, int atpos, Object insertthis) {
            if (insertinto.Count<=atpos)
                insertinto.Add(insertthis);
            else
                insertinto.Insert(atpos, insertthis);
        }
        
        /// <summary>
        /// Wraps source text as hidden text; with a color code of \cf2, "abc" becomes "{\v \cf2
        /// abc}".
        /// </summary>
        private RTFFragment FormatRTFFragmentWithSourcePrefixPostfix(string rtffragment) {
            string pre="{\\v ";
            if (this.BilingualSourceColorCode!=null)
                pre+=this.BilingualSourceColorCode + " ";
            string post="}";
            RTFFragment tmp=new RTFFragment(pre + rtffragment + post);
            tmp.DoesNotBelongToTheOriginalDoc=true;
            return tmp;
        }

        private RTFFragment FormatRTFFragmentWithTargetPrefixPostfix(string rtffragment) {
            RTFFragment tmp=new RTFFragment(rtffragment);
            
            return tmp;
        }
        
        private RTFFragment FormatRTFFragmentWithDefault(string rtffragment) {
            RTFFragment tmp=new RTFFragment(rtffragment);
            return tmp;
        }


        /// <summary>
        /// Decides which items SplitForBilingualExport carries over to the part after the source
        /// text; false keeps an item out.
        /// </summary>
        private bool processExportGroupSplittingPredicate(Group group, RTFDomItem item, RTFDomItem firstBilingualTextInSegment1, RTFDomItem firstBilingualTextInSegment2, RTFDomItem lastBilingualTextInSegment) {
            if (item is SmartKeyword) {
                SmartKeyword kw = item as SmartKeyword;

                if (this.exportSkipSplittingKeywordsList.Find(delegate (SmartKeyword inlist) {
                    return inlist.KeywordBase==kw.KeywordBase;
                }) != null)
                    return false;

                // Paragraph and line breaks only move along when they come after the last text of
                // the segment, as tested by IsItemAfterSpecifiedItem with a limit of 10.
                if (kw.KeywordBase=="par") {
                    return group.IsItemAfterSpecifiedItem(lastBilingualTextInSegment, kw, 10);
                } else if (kw.KeywordBase=="line") {
                    return group.IsItemAfterSpecifiedItem(lastBilingualTextInSegment, kw, 10);
                } else if (kw.KeywordBase=="tab" || kw.KeywordBase=="~") {
                    return (group.IsItemAfterSpecifiedItem(firstBilingualTextInSegment1, kw, 10)
                        || group.IsItemAfterSpecifiedItem(firstBilingualTextInSegment2, kw, 10))
                     && group.IsItemBeforeSpecifiedItem(lastBilingualTextInSegment, kw, 10);
                } else if (kw.KeywordBase == "nestcell") {
                    return group.IsItemAfterSpecifiedItem(lastBilingualTextInSegment, kw,5);
                }
 
            } else if (item is Group) {
                // Groups that start with footerr or shp, or whose second slot is footerr, shp or
                // atrfstart, are never carried over.
                Group g = (Group)item;
                if (g.Slots.Count>1) {
                    SmartKeyword startKw=g.Slots[0] as SmartKeyword;
                    SmartKeyword kw2 = g.Slots[1] as SmartKeyword;
                    if (startKw!=null) {
                        if(startKw.KeywordBase=="footerr" || startKw.KeywordBase == "shp")
                            return false;
                    }
                    if (kw2!=null) {
                        if (kw2.KeywordBase=="footerr" || kw2.KeywordBase == "shp" )
                            return false;
                        else if (kw2.KeywordBase == "atrfstart") {
                            // A megjelölések elvileg nem tölthetõek ki rendesen.
                            return false;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Decides which items RecursiveClone copies into the group rebuilt for the target text;
        /// the rules match the splitting predicate, with extra rules for listtext groups.
        /// </summary>
        private bool processExportGroupCloningPredicate(Group group, RTFDomItem item, RTFDomItem firstBilingualTextInSegment1, RTFDomItem firstBilingualTextInSegment2, RTFDomItem lastBilingualTextInSegment) {
            if (item is SmartKeyword) {
                SmartKeyword kw = item as SmartKeyword;
                if(this.exportSkipCloningKeywordsList.Find(
                    delegate (SmartKeyword inlist) { return inlist.KeywordBase==kw.KeywordBase; })!=null)
                    return false;
                
                if (kw.KeywordBase=="line") {
                    return (group.IsItemAfterSpecifiedItem(firstBilingualTextInSegment1, kw, 10)
                        || group.IsItemAfterSpecifiedItem(firstBilingualTextInSegment2, kw, 10))
                        && group.IsItemBeforeSpecifiedItem(lastBilingualTextInSegment, kw, 10);
                } else if (kw.KeywordBase=="tab" || kw.KeywordBase=="~") {
                    return (group.IsItemAfterSpecifiedItem(firstBilingualTextInSegment1, kw, 10)
                        || group.IsItemAfterSpecifiedItem(firstBilingualTextInSegment2, kw, 10))
                    && group.IsItemBeforeSpecifiedItem(lastBilingualTextInSegment, kw, 10);
                } else if (group.HasKeyword("listtext")) {
                    // In the source side, don't export any tabs, _listtext, since it usually exports
                    // a footnote-reference or an actual number, etc.
                    if (kw.KeywordBase=="tab")
                        return false;

                    if (kw.KeywordBase.Length==3 && kw.KeywordBase[0]=='\'')
                        return false;

                    if (kw.KeywordBase.Length==0)
                        return false;
                }

            } else if (item is Group) {
                Group g = (Group)item;
                if (g.Slots.Count>1) {
                    SmartKeyword startKw=g.Slots[0] as SmartKeyword;
                    SmartKeyword kw2 = g.Slots[1] as SmartKeyword;
                    if (startKw!=null) {
                        if(startKw.KeywordBase=="footerr" || startKw.KeywordBase == "shp")
                            return false;
                    }
                    if (kw2!=null) {
                        if (kw2.KeywordBase=="footerr" || kw2.KeywordBase == "shp" )
                            return false;
                        else if (kw2.KeywordBase == "atrfstart") {
                            // A megjelölések elvileg nem tölthetõek ki rendesen.
                            return false;
                        }
                    }
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Writes Footnote tags back as RTF and returns null for any other tag. When enabled, the
        /// output is framed by hidden mark groups and depends on the state: source detaches the
        /// footnote, and target writes the detached footnote with both texts.
        /// </summary>
        public string ExportSpecialITag(ExITag tag, Group group, int codepage, int ucCounter, int ArialUnicodeMSFont) {
            if (tag.Name=="Footnote") {
                BridarixStringBuilder strBuilder=new BridarixStringBuilder();

                if (this.enabled) {
                    strBuilder.Append("{");
                    foreach (SmartKeyword skw in this.Styletw4winMarkCode)
                        strBuilder.Append(skw.ToString());
                    strBuilder.Append(@"\v");
                    strBuilder.Append(@"\{1>");
                    strBuilder.Append("}");
                }

                strBuilder.Append("{");
                
                // Disabled with no open segment: the footnote group is swapped for an empty
                // fragment, and its structure is written again with the tag's text.
                if (!this.enabled && this.TradosBilingState==TradosBilingState.none) {
                    Group tfngroup=group.RecursiveFindGroup(null, new Group.GroupCheckDelegate(delegate (Group g) {
                        return g.IsFootNote;
                    }), true);
                    int idx = tfngroup.Parent.Slots.IndexOf(tfngroup);
                    tfngroup.Parent.Slots.RemoveAt(idx);
                    tfngroup.Parent.Groups.Remove(tfngroup);
                    tfngroup.Parent.Slots.Insert(idx, new RTFFragment(""));
                    bool donePT=false;
                    bool doneChftn=false;
                    strBuilder.Append(specialITagFootnoteOut(tfngroup,
                    RTFDocumentHelper.SetStringForDirectRTFStream(tag.Attributes[0].Value, codepage, ucCounter, ArialUnicodeMSFont), codepage, ref donePT, ref doneChftn));
                } else if (this.TradosBilingState==TradosBilingState.source) {
                    Group fngroup=group.RecursiveFindGroup(null, new Group.GroupCheckDelegate(
                        delegate (Group g) {
                            return g.IsFootNote;
                    }), true);

                    // Returns null when no footnote group can be found.
                    if (fngroup == null)
                        return null;

                    if (!fngroup.Parent.Slots.Contains(fngroup))
                        fngroup.Parent.Slots.Add(fngroup);

                    // The footnote may be the child of a superscript group with chftn; in that case
                    // the whole superscript group is taken to match the original document more accurately.
                    if (fngroup.Parent.Keywords.Count>1 && fngroup.Parent.Keywords[0].KeywordBase=="super"
                            && fngroup.Parent.Keywords[1].KeywordBase=="chftn") {
                        fngroup=fngroup.Parent;
                    }
                    
                    // The group is detached and left in an empty fragment's place. It is queued
                    // for the target side, and only a hidden superscript placeholder is written
                    // here.
                    int idx = fngroup.Parent.Slots.IndexOf(fngroup);
                    fngroup.Parent.Slots.RemoveAt(idx);
                    fngroup.Parent.Groups.Remove(fngroup);
                    fngroup.Parent.Slots.Insert(idx, new RTFFragment(""));
                    this.footnoteGroups.Add(fngroup);
                    strBuilder.Append(@"\v\super fn");
                    this.lastSourceFNItag=tag;
                } else {
                    // Returns null when no source footnote is waiting to be paired.
                    if (this.footnoteGroups.Count == 0)
                        return null;
                    Group fngroup = this.footnoteGroups[0];
                    this.footnoteGroups.RemoveAt(0);

                    BridarixStringBuilder trsBuilder=new BridarixStringBuilder();

                    // Builds the target footnote: the hidden source text between {0> and <}0{>,
                    // then the target text, then <0}, each marker in a mark-style group.
                    trsBuilder.Append("{");
                    foreach (SmartKeyword skw in this.Styletw4winMarkCode)
                        trsBuilder.Append(skw.ToString());
                    trsBuilder.Append(@"\{0>");
                    trsBuilder.Append("}");
                    trsBuilder.Append(@"{\v ");
                    trsBuilder.Append(RTFDocumentHelper.SetStringForDirectRTFStream(this.lastSourceFNItag.Attributes[0].Value, codepage, ucCounter, ArialUnicodeMSFont));
                    trsBuilder.Append(@"}");
                    trsBuilder.Append("{");
                    foreach (SmartKeyword skw in this.Styletw4winMarkCode)
                        trsBuilder.Append(skw.ToString());
                    trsBuilder.Append(@"<\}0\{>");
                    trsBuilder.Append("}");
                    
                    trsBuilder.Append(RTFDocumentHelper.SetStringForDirectRTFStream(tag.Attributes[0].Value, codepage, ucCounter, ArialUnicodeMSFont));

                    trsBuilder.Append("{");
                    foreach (SmartKeyword skw in this.Styletw4winMarkCode)
                        trsBuilder.Append(skw.ToString());
                    trsBuilder.Append(@"<0\}");
                    trsBuilder.Append("}");

                    bool donePT=false;
                    bool doneChftn=false;
                    strBuilder.Append(specialITagFootnoteOut(fngroup, trsBuilder.ToString(), codepage, ref donePT, ref doneChftn));
                }

                strBuilder.Append("}");

                if (this.enabled) {
                    strBuilder.Append("{");
                    foreach (SmartKeyword skw in this.Styletw4winMarkCode)
                        strBuilder.Append(skw.ToString());
                    strBuilder.Append(@"\v");
                    strBuilder.Append(@"<1\}");
                    strBuilder.Append("}");
                }

                return strBuilder.ToString();
            }
            
            return null;
        }

        /// <summary>
        /// Copies a footnote group's structure: keywords are kept, only the first chftn is written,
        /// and the first plain text met in the whole tree is replaced by rtfContent. Later plain
        /// texts and all other slot kinds are dropped.
        /// </summary>
        private string specialITagFootnoteOut(Group footnote, string rtfContent, int codepage, ref bool donePT, ref bool doneChftn) {
            BridarixStringBuilder sb=new BridarixStringBuilder();
            
            sb.Append('{');
            for (int i = 0; i < footnote.Slots.Count; i++) {
                if (footnote.Slots[i] is SmartKeyword) {
                    if ((footnote.Slots[i] as SmartKeyword).KeywordBase == "chftn") {
                        // The ref flags are shared across the recursion, so nested groups do not
                        // repeat chftn or the content.
                        if (doneChftn)
                            continue;
                        doneChftn=true;
                    }

                    sb.Append((footnote.Slots[i] as SmartKeyword).ToString());
                } else if (footnote.Slots[i] is Group) {
                    sb.Append(specialITagFootnoteOut(footnote.Slots[i] as Group, rtfContent, codepage, ref donePT, ref doneChftn));
                } else if (footnote.Slots[i] is PlainText && !donePT) {
                    donePT=true;
                    sb.Append(rtfContent);
                }
            }
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// True for the characters that mark segment and tag boundaries in the buffer; these take
        /// no plain-text position.
        /// </summary>
        private bool charIsBufferMarker(char ch) {
            return (
                    ch == 57376 || ch == 57377 ||    //<SPB/> <SB/>
                    ch == 57344 || ch == 57345 ||
                    ch == 57347 || ch == 57346 ||
                    ch == 57348 || ch == 57349 ||
                    ch == 57398 || ch == 57399 ||
                    ch == 57400 || ch == 57401 ||
                    ch == '\0'  ||
                    ch == 57361 ||  //</...>
                    ch == 57360 ||  //<...>
                    ch == 57362 ||  //<.../>
                    ch == 57395
                  );
        }

        /// <summary>
        /// Renders the buffer for inspection, with some marker characters shown as readable tags
        /// and every other character copied as is.
        /// </summary>
        public string DebugGetBuffer(BridarixStringBuilder buffer) {
            StringBuilder sb=new StringBuilder();
            for (int i = 0; i < buffer.Length; i++) {
                char ch=buffer[i];
                if (ch==57377) {
                    sb.Append("<SB/>");
                } else if(ch==57376) {
                    sb.Append("<SPB/>");
                } else if(ch==57408) {
                    sb.Append("{MQ}");
                } else if(ch==57361) {
                    sb.Append("</???>");
                } else if(ch==57360) {
                    sb.Append("<???>");
                } else if(ch==57362) {
                    sb.Append("<???/>");
                } else {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        
        /// <summary>
        /// Signature of the cloning and splitting predicates: the owning group, the candidate item,
        /// the two first-text items and the last-text item; returning false excludes the item.
        /// </summary>
        public delegate bool RTFDomItemCopyPredicate(Group group, RTFDomItem item, RTFDomItem firstBilingualTextInSegment1, RTFDomItem firstBilingualTextInSegment2, RTFDomItem lastBilingualTextInSegment);
    }
}
