using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.Import
{
    /// <summary>
    /// Reads a TMX (1.4) file into TM entries. The source and target languages are the TMX languages
    /// similar to the TM's pair (chosen by prepareImportSettings, or restored by InitFromState); a tu
    /// lacking either of them is skipped and counted in LogCountSkippedBadLang.
    /// </summary>
    public class TMTmxParser : ITMParser
    {
        protected TMGlobalInfo info;
        protected TMMetaScheme tmScheme;
        protected string fileToImport;
        protected string tempName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected XmlTextReader reader;
        protected IProgressContext progressContext;
        protected string logFilePath;

        protected string tmOrigFormat, tmCreationTool, tmxSourceLang, tmxTargetLang;
        protected string tmxMetaClient, tmxMetaProject, tmxMetaDomain, tmxMetaSubject, tmxMetaDescription;
        protected int tmxMajorVersion, tmxMinorVersion;

        private readonly SegmentXml segmentXml = new SegmentXml();
        private bool headerOnly;
        private int tuCount;

        public StringCollection SourceLang { get; set; }
        public StringCollection TargetLang { get; set; }
        public TMXImportSettings ImportSettings { get; set; }
        public int LogCountSkippedBadLang { get; private set; }

        /// <summary>
        /// tokenizingRequired is not used by this reader.
        /// </summary>
        public TMTmxParser(TMGlobalInfo info, TMMetaScheme tmScheme, string fileToImport, bool tokenizingRequired)
        {
            this.info = info;
            this.tmScheme = tmScheme;
            this.fileToImport = fileToImport;
            ImportSettings = new TMXImportSettings
            {
                TMStorageBehavior = TMStorageBehavior.CreateImport(TMNewPropertyBehavior.Expand, TMNewPickListValueBehavior.Expand, TMBadPropertyTypeBehavior.Ignore)
            };
        }

        /// <summary>
        /// The stream is read twice (languages, then entries), so it is copied to a temporary file first.
        /// </summary>
        public TMTmxParser(TMGlobalInfo info, TMMetaScheme tmScheme, Stream inputStream, bool tokenizingRequired)
            : this(info, tmScheme, (string)null, tokenizingRequired)
        {
            using (var fs = File.Create(tempName))
            {
                inputStream.CopyTo(fs);
            }
            fileToImport = tempName;
        }

        public event ParseStartedEventHandler ImportStarted;
        public event ParseFinishedEventHandler ImportFinished;
        public event EntryParsedEventHandler EntryImported;
        public event SectionProcessedEventHandler SectionProcessed;
        public event PhaseStartedEventHandler PhaseStarted;
        public event PhaseFinishedEventHandler PhaseFinished;

        public int Phases { get { return 1; } }
        public bool PreProcessingFinished { get { return true; } }
        public bool FastBulkMethodNeeded { get { return false; } }
        public string LogFilePath { get { return logFilePath; } }
        public TMImportResult ImportResult { get; set; }

        public void SetProgressContext(IProgressContext progressContext)
        {
            this.progressContext = progressContext;
        }

        /// <summary>
        /// Chooses the languages to import; false (the TMX does not hold the TM's language pair, or the
        /// user cancelled) means no import.
        /// </summary>
        public virtual bool Init()
        {
            SourceLang = new StringCollection();
            TargetLang = new StringCollection();
            return prepareImportSettings(tmxLangCode(info.LanguagePair.Source.LangCode), tmxLangCode(info.LanguagePair.Target.LangCode), parseLanguages());
        }

        protected virtual bool prepareImportSettings(string tmSourceLang, string tmTargetLang, string[] parsedLanguagesFromTMX)
        {
            foreach (string lang in parsedLanguagesFromTMX)
            {
                if (Language.Similar(lang, tmSourceLang)) SourceLang.Add(lang);
                else if (Language.Similar(lang, tmTargetLang)) TargetLang.Add(lang);
            }
            return SourceLang.Count > 0 && TargetLang.Count > 0;
        }

        /// <summary>
        /// The header's source language first, then the other languages of the file, lower case.
        /// </summary>
        protected string[] parseLanguages()
        {
            string sourceLang;
            System.Collections.Generic.ICollection<string> targetLangs;
            new TMXLanguageParser(File.OpenRead(fileToImport)).ParseLanguages(out sourceLang, out targetLangs);
            return new[] { sourceLang }.Where(l => l != null).Concat(targetLangs).ToArray();
        }

        private static string tmxLangCode(string tmLangCode)
        {
            return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(tmLangCode) ?? tmLangCode;
        }

        public void Import()
        {
            if (ImportResult == null) ImportResult = new TMImportResult();
            try
            {
                if (SourceLang == null) Init();
                if (PhaseStarted != null) PhaseStarted(this, fileToImport, true);
                if (ImportStarted != null) ImportStarted(this, ImportSettings.TMStorageBehavior);
                using (reader = new XmlTextReader(fileToImport))
                {
                    reader.XmlResolver = null;
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.MoveToContent();
                    assert(reader.Name == "tmx", "TM.XmlErrorRoot");
                    readTMX(false);
                }
                if (PhaseFinished != null) PhaseFinished(this, true);
            }
            finally
            {
                if (ImportFinished != null) ImportFinished(this);
            }
        }

        /// <summary>
        /// Reads the tmx element the reader is on: the version, the header and, unless headerOnly, the tus of the body.
        /// </summary>
        protected void readTMX(bool headerOnly)
        {
            this.headerOnly = headerOnly;
            string[] version = (reader.GetAttribute("version") ?? "").Split('.');
            int.TryParse(version[0], out tmxMajorVersion);
            if (version.Length > 1) int.TryParse(version[1], out tmxMinorVersion);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element) continue;
                if (reader.Name == "header")
                {
                    readHeader(XElement.Load(reader.ReadSubtree()));
                    if (headerOnly) return;
                }
                else if (reader.Name == "tu")
                {
                    readTU(XElement.Load(reader.ReadSubtree(), LoadOptions.PreserveWhitespace));
                    if (progressContext != null && progressContext.IsCancelled) return;
                }
            }
        }

        private void readHeader(XElement header)
        {
            tmCreationTool = (string)header.Attribute("creationtool");
            tmOrigFormat = (string)header.Attribute("o-tmf");
            tmxSourceLang = (string)header.Attribute("srclang");
            foreach (XElement prop in header.Elements("prop"))
            {
                string val = prop.Value.Trim();
                switch ((string)prop.Attribute("type"))
                {
                    case "defclient": tmxMetaClient = val; break;
                    case "defproject": tmxMetaProject = val; break;
                    case "defdomain": tmxMetaDomain = val; break;
                    case "defsubject": tmxMetaSubject = val; break;
                    case "description": tmxMetaDescription = val; break;
                    case "targetlang": tmxTargetLang = val; break;
                }
            }
        }

        private void readTU(XElement tu)
        {
            int position = ++tuCount;
            XElement source = findTuv(tu, SourceLang), target = findTuv(tu, TargetLang);
            if (source == null || target == null)
            {
                LogCountSkippedBadLang++;
                ImportResult.ErrorsWarnings.Add(new TMImportLogProblem
                {
                    LineNumber = position,
                    Problem = TMImportLogProblem.ProblemType.Skipped,
                    Exception = new ArgumentException("The translation unit has no segment in the chosen source or target language.")
                });
                return;
            }
            Func<string, string> prop = type => tu.Elements("prop").Where(p => (string)p.Attribute("type") == type).Select(p => p.Value.Trim()).FirstOrDefault();
            DateTime modified = tmxDate((string)tu.Attribute("changedate")) ?? DateTime.UtcNow;
            var entry = new TMEntry(toSegment(source), toSegment(target), prop("aligned") == "yes", prop("corrected") == "yes", Roles.Translator,
                modified, (string)tu.Attribute("changeid") ?? "", tmxDate((string)tu.Attribute("creationdate")) ?? DateTime.MinValue, (string)tu.Attribute("creationid"),
                prop("subject"), prop("domain"), prop("client"), prop("project"), prop("x-document"), null, null, prop("x-context"), ImportSettings.CustomPropertyValues);
            if (!string.IsNullOrEmpty(entry.SourceSegment.FinalView.PlainText.Trim()) || entry.SourceSegment.FinalITags.Length > 0)
            {
                if (EntryImported != null) EntryImported(this, entry, position);
            }
        }

        private static XElement findTuv(XElement tu, StringCollection langs)
        {
            return tu.Elements("tuv").FirstOrDefault(tuv =>
            {
                string lang = ((string)tuv.Attribute(XNamespace.Xml + "lang") ?? (string)tuv.Attribute("lang") ?? "").ToLower(CultureInfo.InvariantCulture);
                return langs.Contains(lang);
            });
        }

        /// <summary>
        /// Inline markup the segment XML does not know is read as plain text.
        /// </summary>
        private Segment toSegment(XElement tuv)
        {
            XElement seg = tuv.Element("seg");
            try
            {
                return segmentXml.Xml2Segment(string.Concat(seg.Nodes()));
            }
            catch (XmlException)
            {
                return SegmentBuilder.CreateFromString(seg.Value);
            }
        }

        private static DateTime? tmxDate(string s)
        {
            DateTime d;
            return DateTime.TryParseExact(s, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d) ? d : (DateTime?)null;
        }

        protected void assert(bool condition, string errorKey)
        {
            if (!condition) throw new XmlException(RentaZoResourceManager.Instance.GetString(errorKey));
        }

        public string GetFinalMessage(bool success, Exception ex)
        {
            var sb = new StringBuilder();
            var rm = RentaZoResourceManager.Instance;
            sb.AppendLine(string.Format(rm.GetTrickyString("TM.ImportFinalMessage.2"), info.Name));
            sb.AppendLine(string.Format(rm.GetTrickyString("TM.ImportFinalMessage.3"), fileToImport));
            sb.AppendLine(string.Format(rm.GetTrickyString("TM.ImportFinalMessage.5"), ImportResult.EntriesImported));
            sb.AppendLine(string.Format(rm.GetTrickyString("TM.ImportFinalMessage.6"), ImportResult.TMNewEntries));
            sb.AppendLine(string.Format(rm.GetTrickyString("TM.ImportFinalMessage.11"), ImportResult.FailedTMError));
            if (!success)
            {
                sb.AppendLine(rm.GetTrickyString("TM.ImportFinalMessage.FailedDetails"));
                sb.AppendLine(ex.ToString());
            }
            return sb.ToString();
        }

        public void InitFromState(TMParserState state)
        {
            TmxParserState tmxState = state as TmxParserState;
            if (tmxState == null) throw new ArgumentException("state is expected to be of type TmxParserState");
            logFilePath = tmxState.LogFilePath;
            SourceLang = tmxState.SourceLang;
            TargetLang = tmxState.TargetLang;
            ImportSettings = tmxState.ImportSettings;
        }

        public TMParserState CreateParserState()
        {
            return new TmxParserState(logFilePath, SourceLang, TargetLang, ImportSettings);
        }

        [Serializable]
        public class TmxParserState : TMParserState
        {
            public readonly string LogFilePath;
            public readonly StringCollection SourceLang;
            public readonly StringCollection TargetLang;
            public readonly TMXImportSettings ImportSettings;

            public TmxParserState(string logFilePath, StringCollection sourceLang, StringCollection targetLang, TMXImportSettings importSettings)
            {
                LogFilePath = logFilePath;
                SourceLang = sourceLang;
                TargetLang = targetLang;
                ImportSettings = importSettings;
            }
        }
    }
}
