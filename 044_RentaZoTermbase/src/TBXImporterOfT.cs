using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Written from its callers (120's RemoteTBXImportJob; no part holds it): a job that reads TBX files entry by
    /// entry and hands each entry to the derived class, which stores it. Prepare reads the languages and counts the
    /// entries (languages the termbase lacks go to AddLanguagesToTBBeforeImport); ImportIntoTB reads the entries:
    /// each langSet becomes a language of the entry with its terms and definition, and the entry-level descrip and
    /// note elements become the entry's note when SaveUnknownEntryLevelMetasAsNotes is set.
    /// </summary>
    public abstract class TBXImporter<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        private const string xmlNamespace = "http://www.w3.org/XML/1998/namespace";

        protected TBGlobalInfo tbInfo;
        protected TBXImportOptions options;

        protected TBXImporter(TBGlobalInfo tbInfo, TBXImportOptions options, string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }
            this.tbInfo = tbInfo ?? throw new ArgumentNullException("tbInfo");
            this.options = options;
            FilePaths = new List<string> { filePath };
        }

        /// <summary>The TBX files to import, in order.</summary>
        public List<string> FilePaths { get; set; }

        /// <summary>When set, the entry-level descrip and note elements are kept as the entry's note.</summary>
        public bool SaveUnknownEntryLevelMetasAsNotes { get; set; }

        /// <summary>When not set, a file whose root element is not martif (TBX) is refused.</summary>
        public bool SuppressValidation { get; set; }

        /// <summary>
        /// Reads the languages of the files, counts their entries for the progress, and adds the languages the
        /// termbase does not have yet.
        /// </summary>
        protected void Prepare()
        {
            var fileLangs = new List<string>();
            int entryCount = 0;
            foreach (string path in FilePaths)
            {
                using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    reader.MoveToContent();
                    if (!SuppressValidation && reader.LocalName != "martif")
                    {
                        throw new ApplicationException("Not a TBX file: " + path);
                    }
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        if (reader.LocalName == "termEntry")
                        {
                            entryCount++;
                        }
                        else if (reader.LocalName == "langSet")
                        {
                            string lang = isoLang(reader.GetAttribute("lang", xmlNamespace));
                            if (lang != null && !fileLangs.Contains(lang))
                            {
                                fileLangs.Add(lang);
                            }
                        }
                    }
                }
            }
            JobInfo.MaxProgress = entryCount;
            JobInfo.CurrentProgress = 0;

            string[] tbLangs = tbInfo.LanguagesAsArray ?? new string[0];
            List<string> newLangs = fileLangs.Where(l => !tbLangs.Any(t => string.Equals(t, l, StringComparison.OrdinalIgnoreCase))).ToList();
            if (newLangs.Count > 0)
            {
                AddLanguagesToTBBeforeImport(newLangs);
            }
        }

        /// <summary>Reads the entries of the files and passes each to AddEntry; stops when the job is cancelled.</summary>
        protected void ImportIntoTB()
        {
            foreach (string path in FilePaths)
            {
                using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    reader.MoveToContent();
                    while (!reader.EOF)
                    {
                        if (JobInfo.IsCancelled)
                        {
                            return;
                        }
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "termEntry")
                        {
                            // ReadFrom moves the reader past the entry.
                            AddEntry(readEntry((XElement)XNode.ReadFrom(reader)));
                            JobInfo.CurrentProgress++;
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                }
            }
        }

        private TBEntry readEntry(XElement termEntry)
        {
            var entry = new TBEntry();
            var notes = new List<string>();
            foreach (XElement child in termEntry.Elements())
            {
                string name = child.Name.LocalName;
                if (name == "langSet")
                {
                    string lang = isoLang((string)child.Attribute(XNamespace.Xml + "lang"));
                    if (lang == null)
                    {
                        continue;
                    }
                    TBItem item = entry.Languages.ContainsStrict(lang) ? entry.Languages[lang] : null;
                    if (item == null)
                    {
                        item = new TBItem(lang);
                        entry.Languages.Add(item);
                    }
                    XElement definition = child.Descendants().FirstOrDefault(d => d.Name.LocalName == "descrip" && (string)d.Attribute("type") == "definition");
                    if (definition != null)
                    {
                        item.Definition = definition.Value;
                    }
                    foreach (XElement term in child.Descendants().Where(d => d.Name.LocalName == "term"))
                    {
                        item.Terms.Add(new TBTerm(term.Value));
                    }
                }
                else if (SaveUnknownEntryLevelMetasAsNotes && (name == "descrip" || name == "note"))
                {
                    notes.Add(child.Value);
                }
            }
            if (notes.Count > 0)
            {
                entry.Note = string.Join(Environment.NewLine, notes);
            }
            return entry;
        }

        private static string isoLang(string tbxLang)
        {
            return string.IsNullOrEmpty(tbxLang) ? null : LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(tbxLang);
        }

        protected abstract void AddEntry(TBEntry entry);

        protected abstract void AddLanguagesToTBBeforeImport(List<string> newLangs);

        protected abstract TBGlobalInfo CreateTB(TBCreateInfo createInfo);

        protected abstract TBGlobalInfo UpdateTBMetaDefinitions(TBMetaDefinitionData metaDefinitions);
    }
}
