using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.General.Import;

namespace RentaZo.Termbase.Import
{
    /// <summary>
    /// Written from its callers (TBTmxParserWithImportSettingsForm, TBImporter; no part holds it): reads a TMX
    /// file into termbase entries, one entry a translation unit, one term a segment of a language mapped to a
    /// termbase language (langmap; a language mapped to null is not imported). Entries go out through EntryImported.
    /// </summary>
    public class TermbaseTmxParser : TmxParserBase, ITermbaseParser
    {
        private const string TmxDateFormat = "yyyyMMdd'T'HHmmss'Z'";

        /// <summary>
        /// Inline elements whose text is native code, not segment text.
        /// </summary>
        private static readonly HashSet<string> codeElements = new HashSet<string> { "bpt", "ept", "ph", "it", "ut" };

        protected TBGlobalInfo info;
        protected string defAuthor;
        protected string defSubject;
        protected string defDomain;

        /// <summary>
        /// The most entries to import; -1 means no limit.
        /// </summary>
        protected int recordLimit = -1;

        /// <summary>
        /// True: authors, dates, subject and domain are taken from the TMX where it has them.
        /// </summary>
        protected bool useTMXProperties = true;

        /// <summary>
        /// TMX language code -> termbase language code (null: not imported).
        /// </summary>
        protected Dictionary<string, string> langmap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private ITBImportHandler tbImportHandler;
        private FileStream fileStream;
        private int importedCount;
        private int skippedCount;
        private bool limitReached;
        private readonly List<string> warnings = new List<string>();

        public TermbaseTmxParser(TBGlobalInfo info, string fileToImport, string logFilePath)
            : base(fileToImport)
        {
            this.info = info;
            this.logFilePath = logFilePath;
            defAuthor = Environment.UserName;
        }

        #region ITermbaseParser

        public event RentaZo.Termbase.General.Import.ImportStartedEventHandler ImportStarted;
        public event RentaZo.Termbase.General.Import.ImportFinishedEventHandler ImportFinished;
        public event RentaZo.Termbase.General.Import.EntryImportedEventHandler EntryImported;
        public event RentaZo.Termbase.General.Import.SectionProcessedEventHandler SectionProcessed;
        public event RentaZo.Termbase.General.Import.PhaseStartedEventHandler PhaseStarted;
        public event RentaZo.Termbase.General.Import.PhaseFinishedEventHandler PhaseFinished;
        public event RentaZo.Termbase.General.Import.FinalMessageEventHandler FinalMessage;
        public event RentaZo.Termbase.General.Import.LogMessageEventHandler LogMessage;
        public event RentaZo.Termbase.General.Import.LogWarningEventHandler LogWarning;

        public int Phases
        {
            get { return 1; }
        }

        public bool PreProcessingFinished
        {
            get { return true; }
        }

        public ITBImportHandler TBImportHandler
        {
            set { tbImportHandler = value; }
        }

        /// <summary>
        /// Reads the header and the languages of the file and maps them to the termbase's languages; false
        /// (no language to import, or the user cancelled) means no import.
        /// </summary>
        public bool Init()
        {
            string[] tmxLangs = readHeaderAndLanguages();
            return prepareImportSettings(tmxLangs);
        }

        public void Import()
        {
            importedCount = 0;
            skippedCount = 0;
            limitReached = false;
            warnings.Clear();

            ImportStarted?.Invoke(this);
            try
            {
                PhaseStarted?.Invoke(this, RentaZoResourceManager.Instance.GetString("TB.Import.TMX.Step"), true);

                using (fileStream = new FileStream(fileToImport, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (reader = new XmlTextReader(fileStream))
                {
                    reader.XmlResolver = null;
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.MoveToContent();
                    if (reader.Name != "tmx")
                        throw new XmlException(RentaZoResourceManager.Instance.GetString("TM.XmlErrorRoot"));
                    readTMX(false);
                }

                updateProgress(true);
                PhaseFinished?.Invoke(this, true);

                LogMessage?.Invoke(this, string.Format(CultureInfo.InvariantCulture, "{0}: {1}, {2}: {3}",
                    RentaZoResourceManager.Instance.GetString("TBImport.TMX.EntriesImported"), importedCount,
                    RentaZoResourceManager.Instance.GetString("TBImport.TMX.EntriesSkipped"), skippedCount));
                writeLog();
                FinalMessage?.Invoke(this, RentaZoResourceManager.Instance.GetString(skippedCount == 0
                    ? "TBImport.TMXFinalMessageOK" : "TBImport.TMXFinalMessageErrors"));
            }
            finally
            {
                fileStream = null;
                ImportFinished?.Invoke(this);
            }
        }

        public void FillState(ITermbaseImporterJobState state)
        {
            state.DefaultSubject = defSubject;
            state.DefaultDomain = defDomain;
            state.TMXRecordLimit = recordLimit;
            state.TMXUseTMXProperties = useTMXProperties;
            state.TMXLanguageMap = new Dictionary<string, string>(langmap);
        }

        public void InitForResume(ITermbaseImporterJobState config)
        {
            defSubject = config.DefaultSubject;
            defDomain = config.DefaultDomain;
            recordLimit = config.TMXRecordLimit;
            useTMXProperties = config.TMXUseTMXProperties;
            langmap = new Dictionary<string, string>(config.TMXLanguageMap ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }

        #endregion

        /// <summary>
        /// Maps each TMX language to the termbase language of the same locale (or, failing that, of the same
        /// major language). False when none of them maps.
        /// </summary>
        /// <param name="nonisoLangs">The languages of the TMX, as the file writes them.</param>
        protected virtual bool prepareImportSettings(string[] nonisoLangs)
        {
            langmap.Clear();
            foreach (string tmxLang in nonisoLangs)
            {
                string iso = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(tmxLang) ?? tmxLang;
                string tbLang = info.Languages.Cast<string>().FirstOrDefault(l => string.Equals(l, iso, StringComparison.OrdinalIgnoreCase))
                    ?? info.Languages.Cast<string>().FirstOrDefault(l => RentaZo.Languages.Language.Similar(l, iso));
                langmap[tmxLang] = tbLang;
            }
            return langmap.Values.Any(v => v != null);
        }

        /// <summary>
        /// Reads the header (name, creation tool, source language, default domain and subject) and the
        /// languages of all segments, in the order they first come.
        /// </summary>
        private string[] readHeaderAndLanguages()
        {
            var langs = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var xr = new XmlTextReader(fileToImport) { XmlResolver = null, DtdProcessing = DtdProcessing.Ignore })
            {
                while (xr.Read())
                {
                    if (xr.NodeType != XmlNodeType.Element)
                        continue;

                    if (xr.Name == "header")
                    {
                        tmxSourceLang = xr.GetAttribute("srclang");
                        tmCreationTool = xr.GetAttribute("creationtool");
                        tmOrigFormat = xr.GetAttribute("o-tmf");
                        if (!xr.IsEmptyElement)
                        {
                            XElement header;
                            using (XmlReader subtree = xr.ReadSubtree())
                                header = XElement.Load(subtree);
                            foreach (XElement prop in header.Elements("prop"))
                            {
                                string value = prop.Value.Trim();
                                switch (((string)prop.Attribute("type") ?? "").ToLowerInvariant())
                                {
                                    case "name": tmName = value; break;
                                    case "defclient": tmxMetaClient = value; break;
                                    case "defproject": tmxMetaProject = value; break;
                                    case "defdomain": tmxMetaDomain = value; break;
                                    case "defsubject": tmxMetaSubject = value; break;
                                    case "description": tmxMetaDescription = value; break;
                                    case "targetlang": tmxTargetLang = value; break;
                                }
                            }
                        }
                    }
                    else if (xr.Name == "tuv")
                    {
                        string lang = xr.GetAttribute("xml:lang") ?? xr.GetAttribute("lang");
                        if (!string.IsNullOrEmpty(lang) && seen.Add(lang))
                            langs.Add(lang);
                    }
                }
            }

            if (!string.IsNullOrEmpty(tmxSourceLang) && !string.Equals(tmxSourceLang, "*all*", StringComparison.OrdinalIgnoreCase)
                && seen.Add(tmxSourceLang))
                langs.Insert(0, tmxSourceLang);

            return langs.ToArray();
        }

        protected override bool readElement(bool alreadyRead)
        {
            if (limitReached)
                return false;
            return base.readElement(alreadyRead);
        }

        /// <summary>
        /// One translation unit: an entry with a term for each segment in a mapped language.
        /// </summary>
        protected override void readTU()
        {
            int lineNumber = reader.LineNumber;
            XElement tu;
            // Closing the subtree reader leaves the reader on the tu's end element, for readBody to step past.
            using (XmlReader subtree = reader.ReadSubtree())
                tu = XElement.Load(subtree, LoadOptions.PreserveWhitespace);

            Func<string, string> prop = type => tu.Elements("prop")
                .Where(p => string.Equals((string)p.Attribute("type"), type, StringComparison.OrdinalIgnoreCase))
                .Select(p => p.Value.Trim()).FirstOrDefault();

            string author = defAuthor;
            DateTime created = DateTime.UtcNow;
            string subject = defSubject;
            string domain = defDomain;
            string modifier = null;
            DateTime? modified = null;
            if (useTMXProperties)
            {
                author = (string)tu.Attribute("creationid") ?? author;
                created = tmxDate((string)tu.Attribute("creationdate")) ?? created;
                modifier = (string)tu.Attribute("changeid");
                modified = tmxDate((string)tu.Attribute("changedate"));
                subject = nonEmpty(prop("subject") ?? prop("x-subject")) ?? nonEmpty(tmxMetaSubject) ?? subject;
                domain = nonEmpty(prop("domain") ?? prop("x-domain")) ?? nonEmpty(tmxMetaDomain) ?? domain;
            }

            var entry = new TBEntry(author ?? string.Empty, created, domain ?? string.Empty, subject ?? string.Empty, null, null, null);
            if (modified.HasValue)
                entry.LastModified = modified.Value;
            if (!string.IsNullOrEmpty(modifier))
                entry.Modifier = modifier;

            foreach (XElement tuv in tu.Elements("tuv"))
            {
                string lang = (string)tuv.Attribute(XNamespace.Xml + "lang") ?? (string)tuv.Attribute("lang");
                string tbLang;
                if (lang == null || !langmap.TryGetValue(lang, out tbLang) || tbLang == null)
                    continue;

                XElement seg = tuv.Element("seg");
                string text = seg == null ? null : plainText(seg).Trim();
                if (string.IsNullOrEmpty(text))
                    continue;

                if (!entry.Languages.ContainsStrict(tbLang))
                    entry.Languages.Add(new TBItem(tbLang));
                TBItem item = entry.Languages[tbLang];
                if (item.Terms.Cast<TBTerm>().Any(t => t.Text == text))
                    continue;
                item.Terms.Add(new TBTerm { Text = text });
            }

            if (entry.Languages.Count == 0)
            {
                skippedCount++;
                string warning = string.Format(CultureInfo.InvariantCulture, "{0} ({1})",
                    RentaZoResourceManager.Instance.GetString("TBImport.TMX.NoMappedLanguage"), lineNumber);
                warnings.Add(warning);
                LogWarning?.Invoke(this, warning);
                return;
            }

            EntryImported?.Invoke(this, entry);
            importedCount++;
            if (recordLimit > 0 && importedCount >= recordLimit)
                limitReached = true;
        }

        protected override void updateProgress(bool done = false)
        {
            if (done)
            {
                SectionProcessed?.Invoke(this, 100);
                return;
            }

            FileStream fs = fileStream;
            if (fs == null || fs.Length == 0)
                return;
            SectionProcessed?.Invoke(this, (int)(100L * fs.Position / fs.Length));
        }

        /// <summary>
        /// The text of a segment without the native codes of its inline elements.
        /// </summary>
        private static string plainText(XElement element)
        {
            var sb = new StringBuilder();
            foreach (XNode node in element.Nodes())
            {
                if (node is XText textNode)
                    sb.Append(textNode.Value);
                else if (node is XElement child && !codeElements.Contains(child.Name.LocalName))
                    sb.Append(plainText(child));
            }
            return sb.ToString();
        }

        private static DateTime? tmxDate(string s)
        {
            DateTime d;
            return DateTime.TryParseExact(s, TmxDateFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d) ? d : (DateTime?)null;
        }

        private static string nonEmpty(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

        private void writeLog()
        {
            if (string.IsNullOrEmpty(logFilePath) || warnings.Count == 0)
                return;
            try
            {
                File.AppendAllLines(logFilePath, warnings, Encoding.UTF8);
            }
            catch (IOException ex)
            {
                Log.WriteError(ex.ToString());
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.WriteError(ex.ToString());
            }
        }
    }
}
