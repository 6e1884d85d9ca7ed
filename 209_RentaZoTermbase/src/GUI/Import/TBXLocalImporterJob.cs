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
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.Import
{
    /// <summary>
    /// Written from its callers (TBImporter, 120's Worldserver package import; no part holds it): imports a TBX
    /// file (TBX 2 termEntry/langSet/tig, or TBX 3 conceptEntry/langSec/termSec) into an existing local term base.
    /// One entry a concept, a term for each term; definitions, subject fields, forbidden (deprecated) status and
    /// the origination/modification transactions are kept. The file's languages the term base lacks are added
    /// to it before the import.
    /// </summary>
    public class TBXLocalImporterJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        #region Fields

        private static readonly HashSet<string> entryElements = new HashSet<string> { "termEntry", "conceptEntry" };
        private static readonly HashSet<string> langElements = new HashSet<string> { "langSet", "langSec" };
        private static readonly HashSet<string> termElements = new HashSet<string> { "tig", "ntig", "termSec" };
        private static readonly HashSet<string> forbiddenStatuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "deprecatedTerm-admn-sts", "supersededTerm-admn-sts", "deprecated", "forbidden", "forbiddenTerm", "notRecommended"
        };

        private readonly TBGlobalInfo tbInfo;
        private readonly TBXImportOptions options;
        private readonly string filePath;
        private int importedCount;
        private int skippedCount;
        #endregion

        #region Constructor

        public TBXLocalImporterJob(TBGlobalInfo tbInfo, TBXImportOptions options, string filePath)
        {
            this.tbInfo = tbInfo ?? throw new ArgumentNullException(nameof(tbInfo));
            this.options = options ?? new TBXImportOptions();
            this.filePath = filePath;

            JobInfo.JobTypeId = JobTypeIds.ImportTB;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Import.TB.Caption");
        }
        #endregion

        #region Properties

        /// <summary>
        /// True: entry-level descriptions and notes the term base has no field for are kept in the entry's note.
        /// </summary>
        public bool SaveUnknownEntryLevelMetasAsNotes { get; set; }

        /// <summary>
        /// True: a file whose root is neither martif nor tbx is read all the same (its concept entries are imported);
        /// false: such a file is refused.
        /// </summary>
        public bool SuppressValidation { get; set; }
        #endregion

        #region Job members

        public override void DoJob()
        {
            JobInfo.MaxGlobalProgress = 2;
            JobInfo.CurrentGlobalProgress = 0;
            JobInfo.MaxProgress = 100;
            JobInfo.CurrentProgress = 0;

            // First pass: the languages of the file, which the term base gets before any entry comes.
            List<string> newLangs = readLanguages().Where(l => !tbInfo.ContainsLanguage(l)).ToList();
            if (newLangs.Count > 0)
            {
                tbInfo.Languages.AddRange(newLangs.ToArray());
                TBFunctions.UpdateProperties(tbInfo);
            }
            JobInfo.CurrentGlobalProgress++;

            if (JobInfo.IsCancelled)
                return;

            ITBImportHandler importHandler;
            TBDirectAccessHelper.InitTBImportHandler(tbInfo, out importHandler, false);
            try
            {
                try
                {
                    readEntries(importHandler);
                }
                finally
                {
                    if (JobInfo.IsCancelled)
                        importHandler.Cancel();
                    else
                        importHandler.Commit();
                }
            }
            finally
            {
                TBDirectAccessHelper.UnInitTBImportHandler(tbInfo, ref importHandler);
            }

            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", RentaZoResourceManager.Instance.GetString("TB.Import.TBX.EntriesImported"), importedCount));
            if (skippedCount > 0)
                JobInfo.LogWarning(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", RentaZoResourceManager.Instance.GetString("TB.Import.TBX.EntriesSkipped"), skippedCount));
            JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ImportedFrom", null), filePath));
        }

        protected override void onGUIContextAttached()
        {
            GuiContext.MakeProgressFormHideable();
            base.onGUIContextAttached();
        }
        #endregion

        #region Reading

        private XmlReader createReader(Stream stream)
        {
            return XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreWhitespace = false });
        }

        private List<string> readLanguages()
        {
            var langs = new List<string>();
            using (Stream stream = File.OpenRead(filePath))
            using (XmlReader reader = createReader(stream))
            {
                checkRoot(reader);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && langElements.Contains(reader.LocalName))
                    {
                        string lang = toTBLanguage(reader.GetAttribute("xml:lang"));
                        if (lang != null && !langs.Contains(lang))
                            langs.Add(lang);
                    }
                    if (JobInfo.IsCancelled)
                        break;
                }
            }
            return langs;
        }

        private void checkRoot(XmlReader reader)
        {
            reader.MoveToContent();
            if (!SuppressValidation && reader.LocalName != "martif" && reader.LocalName != "tbx")
                throw new XmlException(RentaZoResourceManager.Instance.GetString("TB.Import.TBX.InvalidRoot"));
        }

        private void readEntries(ITBImportHandler importHandler)
        {
            using (Stream stream = File.OpenRead(filePath))
            using (XmlReader reader = createReader(stream))
            {
                checkRoot(reader);
                while (!reader.EOF && !JobInfo.IsCancelled)
                {
                    if (reader.NodeType == XmlNodeType.Element && entryElements.Contains(reader.LocalName))
                    {
                        XElement concept = (XElement)XNode.ReadFrom(reader);
                        TBEntry entry = toEntry(concept);
                        if (entry.Languages.Count > 0)
                        {
                            importHandler.AddEntry(entry);
                            importedCount++;
                        }
                        else
                        {
                            skippedCount++;
                        }

                        if (stream.Length > 0)
                            JobInfo.CurrentProgress = (int)(100L * stream.Position / stream.Length);
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
        }

        private TBEntry toEntry(XElement concept)
        {
            string author = string.IsNullOrEmpty(tbInfo.AuthorInfo) ? Environment.UserName : tbInfo.AuthorInfo;
            var entry = new TBEntry(author, DateTime.UtcNow, string.Empty, string.Empty, null, null, null);
            var notes = new List<string>();

            readTransactions(concept, entry);

            foreach (XElement child in concept.Elements())
            {
                string name = child.Name.LocalName;
                if (langElements.Contains(name))
                {
                    readLanguage(child, entry);
                }
                else if (name == "descrip" || name == "descripGrp" || name == "note" || name == "admin" || name == "adminGrp")
                {
                    XElement descrip = name.EndsWith("Grp") ? child.Elements().FirstOrDefault(e => e.Name.LocalName == name.Substring(0, name.Length - 3)) : child;
                    if (descrip == null)
                        continue;
                    string type = (string)descrip.Attribute("type") ?? descrip.Name.LocalName;
                    string value = descrip.Value.Trim();
                    if (value.Length == 0)
                        continue;

                    if (type == "subjectField")
                        entry.Subject = value;
                    else if (type == "domain")
                        entry.Domain = value;
                    else if (type == "customerSubset" || type == "client")
                        entry.ClientID = value;
                    else if (type == "projectSubset" || type == "project")
                        entry.ProjectID = value;
                    else if (SaveUnknownEntryLevelMetasAsNotes)
                        notes.Add(type == "note" ? value : type + ": " + value);
                }
            }

            if (notes.Count > 0)
                entry.Note = string.Join(Environment.NewLine, notes);
            return entry;
        }

        private void readLanguage(XElement langSet, TBEntry entry)
        {
            string lang = toTBLanguage((string)langSet.Attribute(XNamespace.Xml + "lang"));
            if (lang == null)
                return;

            foreach (XElement termHolder in langSet.Elements().Where(e => termElements.Contains(e.Name.LocalName)))
            {
                XElement termElement = termHolder.Descendants().FirstOrDefault(e => e.Name.LocalName == "term");
                string text = termElement?.Value.Trim();
                if (string.IsNullOrEmpty(text))
                    continue;

                if (!entry.Languages.ContainsStrict(lang))
                    entry.Languages.Add(new TBItem(lang));
                TBItem item = entry.Languages[lang];
                if (item.Terms.Cast<TBTerm>().Any(t => t.Text == text))
                    continue;

                var term = new TBTerm(text);
                foreach (XElement termNote in termHolder.Descendants().Where(e => e.Name.LocalName == "termNote"))
                {
                    string type = (string)termNote.Attribute("type");
                    string value = termNote.Value.Trim();
                    if ((type == "administrativeStatus" || type == "normativeAuthorization") && forbiddenStatuses.Contains(value))
                        term.IsForbidden = true;
                    else if (type == "partOfSpeech")
                        term.GrammarPartOfSpeech = value;
                    else if (type == "grammaticalGender")
                        term.GrammarGender = value;
                    else if (type == "grammaticalNumber")
                        term.GrammarNumber = value;
                }
                XElement context = termHolder.Descendants().FirstOrDefault(e => e.Name.LocalName == "descrip" && (string)e.Attribute("type") == "context");
                if (context != null)
                    term.Example = context.Value.Trim();

                item.Terms.Add(term);
            }

            XElement definition = langSet.Elements().SelectMany(e => e.Name.LocalName == "descripGrp" ? e.Elements() : new[] { e })
                .FirstOrDefault(e => e.Name.LocalName == "descrip" && (string)e.Attribute("type") == "definition");
            if (definition != null && entry.Languages.ContainsStrict(lang))
                entry.Languages[lang].Definition = definition.Value.Trim();
        }

        /// <summary>
        /// The entry's origination and modification (author and date) from its transaction groups.
        /// </summary>
        private void readTransactions(XElement concept, TBEntry entry)
        {
            foreach (XElement transacGrp in concept.Elements().Where(e => e.Name.LocalName == "transacGrp"))
            {
                XElement transac = transacGrp.Elements().FirstOrDefault(e => e.Name.LocalName == "transac");
                if (transac == null)
                    continue;
                string who = transacGrp.Elements().Where(e => e.Name.LocalName == "transacNote").Select(e => e.Value.Trim()).FirstOrDefault();
                DateTime? when = parseDate(transacGrp.Elements().Where(e => e.Name.LocalName == "date").Select(e => e.Value.Trim()).FirstOrDefault());

                switch (transac.Value.Trim())
                {
                    case "origination":
                        if (!string.IsNullOrEmpty(who))
                            entry.Creator = who;
                        if (when.HasValue)
                            entry.Created = when.Value;
                        break;
                    case "modification":
                        if (!string.IsNullOrEmpty(who))
                            entry.Modifier = who;
                        if (when.HasValue)
                            entry.LastModified = when.Value;
                        break;
                }
            }
        }

        private DateTime? parseDate(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            DateTime d;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d))
                return d;
            if (options.Culture != null && DateTime.TryParse(s, options.Culture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out d))
                return d;
            return null;
        }

        /// <summary>
        /// The term base language of a TBX language code (en-US: the locale code's language code).
        /// </summary>
        private static string toTBLanguage(string tbxLang)
        {
            if (string.IsNullOrEmpty(tbxLang))
                return null;
            return LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(tbxLang)
                ?? LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(tbxLang.ToLowerInvariant());
        }
        #endregion
    }
}
