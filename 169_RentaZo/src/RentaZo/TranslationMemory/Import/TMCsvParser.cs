/*
 * Parses delimited text files into translation-memory entries, raising start, entry, progress,
 * phase and finish events for an importer to handle. A TMImportConfiguration supplies the
 * delimiter, encoding, header flag, default values and the per-column FieldType mapping. Init
 * builds a tab-delimited UTF-8 default, and the parser-state round trip stores the configuration
 * for a later run. Import reads one row per entry through the tokenizer inherited from
 * CsvParserBase and turns line breaks and tabs inside segment text into structural tags.
 * AnalyzeHeader maps header names to import types. TMCsvParserMqWeb adds a header-row default
 * configuration and a preview of the first rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using Language = RentaZo.Languages.Language;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using System.IO;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Job;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Import
{
    public class TMCsvParser : CsvParserBase, ITMParser
    {
        /// <summary>
        /// Must be set before any parsing, since isSep reads Delimiter and Import reads Encoding
        /// and Fields. Init, InitFromState or the TMCsvParserMqWeb constructor assign it.
        /// </summary>
        public TMImportConfiguration Configuration = null;

        #region Members

        protected TMGlobalInfo info;
        protected IProgressContext progressContext = null;
        protected string defaultAuthor;

        #endregion

        /// <summary>
        /// LocalTMImporterBase reads this when the import starts to choose a maintenance session
        /// over a build session. The limit is 20 × 1024 × 1000 = 20,480,000 bytes, so a
        /// 25,000,000-byte file needs the bulk method and a file of exactly 20,480,000 bytes does
        /// not.
        /// </summary>
        public bool FastBulkMethodNeeded
        {
            get
            {
                FileInfo fileInfo = new FileInfo(sourceFile);
                return fileInfo.Length > (20480000L); // 20*1024*1000;
            }
        }
        #region RentaZo.Common.IRentaZoJobObject Members
        /// <summary>
        /// Handed to ImportStarted subscribers. These behaviors report an error instead of creating
        /// new properties or pick-list values, and they report an error on a bad property type.
        /// </summary>
        protected TMStorageBehavior tmStorageBehavior = TMStorageBehavior.CreateImport(
            TMNewPropertyBehavior.ShowErrorCreateNothing,
            TMNewPickListValueBehavior.ShowErrorCreateNothing,
            TMBadPropertyTypeBehavior.ShowError);

        public TMCsvParser(TMGlobalInfo info, string file, string defaultAuthor)
            : base(file)
        {
            this.info = info;
            this.defaultAuthor = defaultAuthor;
        }
        #endregion

        /// <summary>
        /// A term ends at a newline or at the configured delimiter. Import checks closingChar for
        /// '\n' to know that a row has ended.
        /// </summary>
        protected override bool isSep(char ch)
        {
            return ch == '\n' || ch == Configuration.Delimiter;
        }

        #region ITMImporter Members

        public event ParseStartedEventHandler ImportStarted;
        public event ParseFinishedEventHandler ImportFinished;
        public event EntryParsedEventHandler EntryImported;
        public event SectionProcessedEventHandler SectionProcessed;
        public event PhaseStartedEventHandler PhaseStarted;
        public event PhaseFinishedEventHandler PhaseFinished;

        public void SetProgressContext(IProgressContext progressContext)
        {
            this.progressContext = progressContext;
        }

        /// <summary>
        /// Only one phase is reported, because no pre-pass over the file is made; this is also why
        /// PreProcessingFinished is always true.
        /// </summary>
        public int Phases
        {
            get
            {
                return 1;
            }
        }

        public bool PreProcessingFinished
        {
            get
            {
                return true;
            }
        }

        #endregion

        public string LogFilePath { get { return null; } }

        #region ITMImporter Members


        public TMImportResult ImportResult { get; set; }

        /// <summary>
        /// Fields stays null here, and Import reads Fields.Length for every term, so the column
        /// mapping has to be filled in before Import runs.
        /// </summary>
        public virtual bool Init()
        {
            Configuration = new TMImportConfiguration
            {
                DefaultAuthor = defaultAuthor,
                DefaultDomain = info.DefaultDomain,
                DefaultSubject = info.DefaultSubject,
                Delimiter = '\t',
                Encoding = System.Text.Encoding.UTF8,
                IsHeaderRow = false,
                Fields = null
            };

            return true;
        }

        public virtual void Import()
        {
            // Only create 1 phase, as we don't need to handle 1st pass (also not needed in CsvParserBase),
            // and create with storebehaviour otherwise.
            linesRead = 0;
            maxChars = -1;	// none
            position = 0;

            try
            {
                if (PhaseStarted != null)
                {
                    PhaseStarted.Invoke(this, RentaZoResourceManager.Instance.GetString("TM.Import.CSV.Step"), true);
                }

                // The reader is also stored in the inherited sr field, which nextTerm and peek
                // read from. Leaving the using block closes the file.
                using (TextReader br = this.sr = new StreamReader(sourceFile, Configuration.Encoding))
                {
                    if (ImportStarted != null)
                    {
                        ImportStarted(this, tmStorageBehavior);
                    }

                    if (Configuration.IsHeaderRow)
                    {
                        do
                        {
                            nextTerm();
                        }
                        while (closingChar != '\n');

                        linesRead++;
                    }
                    while (peek() >= 0)
                    {
                        // progressContext must have been supplied through SetProgressContext. On
                        // cancel the method returns without raising PhaseFinished, while the
                        // finally block still raises ImportFinished.
                        if (progressContext.IsCancelled)
                        {
                            return;
                        }

                        linesRead++;

                        string term;

                        // Each row starts from empty segments, the current UTC time and the
                        // configured author, subject and domain. Mapped columns overwrite only the
                        // values they target.
                        TMEntry ntry = new TMEntry(Segment.Empty, Segment.Empty, false, false, Roles.None, DateTime.UtcNow, Configuration.DefaultAuthor, Configuration.DefaultSubject, Configuration.DefaultDomain, null, null);

                        int colIdx = 0;
                        do
                        {
                            term = nextTerm();
                            // Columns beyond the mapping are still read, so the tokenizer reaches
                            // the end of the row; their text is discarded.
                            if (colIdx >= Configuration.Fields.Length)
                            {
                                colIdx++;
                                continue;
                            }

                            FieldType ft = Configuration.Fields[colIdx];

                            switch (ft.Type)
                            {
                                case ImportType.ImportAsSourceSegment:
                                    // An empty cell leaves the empty segment in place.
                                    if (term.Length > 0)
                                    {
                                        ntry.SourceSegment = replaceNewLinesAndTabsWithMQTags(term);
                                    }
                                    break;
                                case ImportType.ImportAsTargetSegment:
                                    if (term.Length > 0)
                                    {
                                        ntry.TargetSegment = replaceNewLinesAndTabsWithMQTags(term);
                                    }
                                    break;
                                case ImportType.ImportAsSubject:
                                    ntry.Subject = term;
                                    break;
                                case ImportType.ImportAsDomain:
                                    ntry.Domain = term;
                                    break;
                                case ImportType.ImportAsClient:
                                    ntry.ClientID = term;
                                    break;
                                case ImportType.ImportAsProject:
                                    ntry.ProjectID = term;
                                    break;
                                case ImportType.ImportAsModified:
                                    ntry.Modified = parseDate(term, ntry.Modified);
                                    break;
                                case ImportType.ImportAsUserName:
                                    ntry.UserName = term;
                                    break;
                                case ImportType.DoNotImport:
                                    break;
                            }
                            colIdx++;
                        }
                        while (closingChar != '\n');

                        // An entry is raised only when the source has non-whitespace text or
                        // inline tags, and the target has text or tags. The target text is not
                        // trimmed, so a target of only spaces passes, while a source of only
                        // spaces with no tags is dropped.
                        if (ntry.SourceSegment != null && ntry.TargetSegment != null)
                        {
                            if (!String.IsNullOrEmpty(ntry.SourceSegment.FinalView.PlainText.Trim()) || ntry.SourceSegment.FinalITags.Length > 0)
                            {
                                if (!String.IsNullOrEmpty(ntry.TargetSegment.FinalView.PlainText) || ntry.TargetSegment.FinalITags.Length > 0)
                                {
                                    if (EntryImported != null)
                                    {
                                        // linesRead is passed as the position, which
                                        // LocalTMImporterBase records as the line number of each
                                        // logged problem.
                                        EntryImported(this, ntry, linesRead);
                                    }
                                }
                            }
                        }

                        if (SectionProcessed != null)
                        {
                            // Progress is the share of the stream consumed, truncated by integer
                            // division. For example, position 5,000 in a 20,000-byte stream gives
                            // 25.
                            SectionProcessed(null, (int)(100 * position / (sr as StreamReader).BaseStream.Length));
                        }
                    }
                }
                if (PhaseFinished != null)
                {
                    PhaseFinished.Invoke(this, true);
                }
            }
            finally
            {
                // Raised in finally, so subscribers can finish and dispose their session even when
                // parsing throws or is cancelled.
                if (ImportFinished != null)
                {
                    ImportFinished(this);
                }
            }
        }

        /// <summary>
        /// Turns each line break or tab in a cell into a structural tag between text runs. CRLF is
        /// replaced first so it yields one tag, not two. For example, "a\r\nb\tc" becomes a, tag,
        /// b, tag, c, while "a\n\nb" gives a, tag, empty run, tag, b.
        /// </summary>
        protected Segment replaceNewLinesAndTabsWithMQTags(string term)
        {
            SegmentBuilder seb = new SegmentBuilder();
            term = term.Replace("\r\n", "\t");
            term = term.Replace("\r", "\t");
            term = term.Replace("\n", "\t");
            string[] parts = term.Split('\t');

            if (parts.Length == 1)
            {
                seb.AppendString(parts[0]);

            }
            else
            {
                for (int i = 0; i < parts.Length; i++)
                {
                    seb.AppendString(parts[i]);
                    if (i < parts.Length - 1)
                    {
                        seb.AppendStructuralTag();
                    }
                }
            }

            return seb.ToSegment();
        }

        public string GetFinalMessage(bool success, Exception ex)
        {
            return string.Empty;
        }

        /// <summary>
        /// Captures the source path, the configuration and the encoding's web name, so
        /// InitFromState can restore the parser later.
        /// </summary>
        public TMParserState CreateParserState()
        {
            return new CsvParserState(this.sourceFile, this.Configuration, this.Configuration.Encoding.WebName);
        }

        /// <summary>
        /// Reverses CreateParserState. The encoding is rebuilt from the stored web name and
        /// replaces the one carried in the configuration. A null state, or a state of another type,
        /// throws.
        /// </summary>
        public void InitFromState(TMParserState state)
        {
            if (state == null)
                throw new ArgumentNullException("state");

            CsvParserState csvState = state as CsvParserState;
            if (csvState == null)
                throw new ArgumentException("state is expected to be of type CsvParserState");

            this.Configuration = csvState.CSVImportConfig;
            this.Configuration.Encoding = System.Text.Encoding.GetEncoding(csvState.CSVInputFileEncoding);
            this.sourceFile = csvState.SourceFilePath;
        }

        #endregion

        /// <summary>
        /// fields must have at least as many elements as header. Comparisons are exact and
        /// case-sensitive, and the fixed names are tested first. Source is tested before target, so
        /// a header that matches both language columns becomes the source segment. Unknown headers
        /// become DoNotImport.
        /// </summary>
        public void AnalyzeHeader(string[] header, FieldType[] fields)
        {
            string head;
            string sourceLangName = Language.GetLongName(info.LanguagePair.Source.LangCode, "en");
            string targetLangName = Language.GetLongName(info.LanguagePair.Target.LangCode, "en");
            for (int i = 0; i < header.Length; i++)
            {
                fields[i].ColumnIdx = i;
                head = header[i];
                if (head == "Author")
                {
                    fields[i].Type = ImportType.ImportAsUserName;
                }
                else if (head == "Modified")
                {
                    fields[i].Type = ImportType.ImportAsModified;
                }
                else if (head == "Subject")
                {
                    fields[i].Type = ImportType.ImportAsSubject;
                }
                else if (head == "Domain")
                {
                    fields[i].Type = ImportType.ImportAsDomain;
                }
                else if (head == "Client")
                {
                    fields[i].Type = ImportType.ImportAsClient;
                }
                else if (head == "Project")
                {
                    fields[i].Type = ImportType.ImportAsProject;
                }
                else if (head == "Source" || head == info.LanguagePair.Source.LangCode || head == sourceLangName)
                {
                    fields[i].Type = ImportType.ImportAsSourceSegment;
                }
                else if (head == "Target" || head == info.LanguagePair.Target.LangCode || head == targetLangName)
                {
                    fields[i].Type = ImportType.ImportAsTargetSegment;
                }
                else
                {
                    fields[i].Type = ImportType.DoNotImport;
                }
            }
        }

        /// <summary>
        /// Serializable snapshot used by CreateParserState and InitFromState; the encoding is kept
        /// as a name rather than as an Encoding object.
        /// </summary>
        [Serializable]
        public class CsvParserState : TMParserState
        {
            public readonly TMImportConfiguration CSVImportConfig;
            public readonly string CSVInputFileEncoding;
            public readonly string SourceFilePath;

            public CsvParserState(string sourceFilePath, TMImportConfiguration csvImportConfig, string csvInputFileEncoding)
            {
                this.SourceFilePath = sourceFilePath;
                this.CSVImportConfig = csvImportConfig;
                this.CSVInputFileEncoding = csvInputFileEncoding;
            }
        }
    }

    public class TMCsvParserMqWeb : TMCsvParser
    {
        /// <summary>
        /// Number of rows CreatePreview reads, including the first row, which it treats as the
        /// header.
        /// </summary>
        private const int previewRowCount = 10;

        public TMCsvParserMqWeb(TMGlobalInfo info, string file, TMImportConfiguration configuration) :
            base(info, file, string.Empty)

        {
            // A null configuration falls back to DefaultConfiguration, which expects a header row.
            this.Configuration = configuration ?? DefaultConfiguration;
        }

        /// <summary>
        /// Builds a new object on each call, so a caller can change the returned configuration
        /// without affecting others. Fields stays null until the caller supplies a mapping.
        /// </summary>
        public static TMImportConfiguration DefaultConfiguration
        {
            get
            {
                return new TMImportConfiguration
                {
                    Encoding = System.Text.Encoding.UTF8,
                    Delimiter = '\t',
                    IsHeaderRow = true,
                    DefaultAuthor = string.Empty,
                    DefaultDomain = string.Empty,
                    DefaultSubject = string.Empty,
                    Fields = null,
                };
            }
        }

        public class Preview
        {
            public List<ImportTypeInstance> Fields { get; set; }
            public List<List<string>> Rows { get; set; }
        }

        /// <summary>
        /// Reads at most previewRowCount rows and renders each cell through the same tag conversion
        /// that import uses. The first row read is taken as the header and removed from Rows, which
        /// leaves up to nine data rows. One field is created per column of the longest row.
        /// </summary>
        public Preview CreatePreview()
        {
            Preview prev = new Preview { Rows = new List<List<string>>() };
            // Sets the inherited character limit to 65535 for preview terms, where Import uses -1
            // for no limit.
            maxChars = 65535;
            List<string> lstrow = new List<string>();
            int longestRow = 0;
            int length;
            using (TextReader br = this.sr = new StreamReader(sourceFile, Configuration.Encoding))
            {
                for (int i = 0; i < previewRowCount && this.peek() >= 0; i++)
                {
                    length = 0;
                    lstrow.Clear();
                    do
                    {
                        length++;
                        lstrow.Add(replaceNewLinesAndTabsWithMQTags(nextTerm()).ToString());
                    }
                    while (closingChar != '\n');
                    if (length > longestRow)
                    {
                        longestRow = length;
                    }
                    // A copy is stored because lstrow is cleared and reused for the next row.
                    prev.Rows.Add(new List<string>(lstrow));
                }

                prev.Fields = new List<ImportTypeInstance>(longestRow);
                List<string> header = prev.Rows.FirstOrDefault() ?? new List<string>();
                prev.Rows = prev.Rows.Skip(1).ToList();

                // These hold language codes; getImportType derives the English long names from
                // them.
                string sourceLangName = info.LangCodePair.SourceLangCode;
                string targetLangName = info.LangCodePair.TargetLangCode;

                for (int i = 0; i < longestRow; i++)
                {
                    // A column takes its name and type from the header only when IsHeaderRow is
                    // set and the header has a cell there. Otherwise the name is F plus the index
                    // and the type is the enum's zero value. For example, a 5-cell longest row
                    // with a 3-cell header yields header names for columns 0 to 2, then F3 and F4.
                    prev.Fields.Add(new ImportTypeInstance
                    {
                        Type = Configuration.IsHeaderRow && (i < longestRow && i < header.Count) 
                            ? getImportType(header[i], sourceLangName, targetLangName)
                            : 0,
                        Name = Configuration.IsHeaderRow && (i < longestRow && i < header.Count)
                            ? header[i] 
                            : string.Format("F{0}", i)
                    });
                }
            }

            return prev;
        }

        /// <summary>
        /// Applies the same mapping as AnalyzeHeader, but language matches are tested before the
        /// fixed names, so a header equal to a language code or long name wins over Author, Subject
        /// and the others.
        /// </summary>
        private ImportType getImportType(string header, string sourceLangCode, string targetLangCode)
        {
            string sourceLangName = Language.GetLongName(sourceLangCode, "en");
            string targetLangName = Language.GetLongName(targetLangCode, "en");
            if (header == sourceLangCode || header == sourceLangName)
            {
                return ImportType.ImportAsSourceSegment;
            }
            if (header == targetLangCode || header == targetLangName)
            {
                return ImportType.ImportAsTargetSegment;
            }
            switch (header)
            {
                case "Author":
                    return ImportType.ImportAsUserName;
                case "Modified":
                    return ImportType.ImportAsModified;
                case "Subject":
                    return ImportType.ImportAsSubject;
                case "Domain":
                    return ImportType.ImportAsDomain;
                case "Client":
                    return ImportType.ImportAsClient;
                case "Project":
                    return ImportType.ImportAsProject;
                case "Source":
                    return ImportType.ImportAsSourceSegment;
                case "Target":
                    return ImportType.ImportAsTargetSegment;
                default:
                    return ImportType.DoNotImport;
            }
        }
    }
}
