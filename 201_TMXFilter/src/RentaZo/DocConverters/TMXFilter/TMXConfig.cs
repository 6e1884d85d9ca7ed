using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.TMXFilter
{
    /// <summary>How the translation units' languages must match the document's languages to be imported.</summary>
    public enum LanguageImportOptions
    {
        /// <summary>Every unit is imported: the source is the unit's source language variant when none matches.</summary>
        AllLanguages,
        /// <summary>A unit's variants must have exactly the document's languages (with their regions).</summary>
        ExactlySameLanguage,
        /// <summary>A unit's variants must have the document's main languages (any region).</summary>
        MainLanguageMatch,
    }

    /// <summary>How a property filter joins the ones before it.</summary>
    public enum FilteringOperations
    {
        And,
        Or,
    }

    /// <summary>How a unit's change date is compared with the filter's date.</summary>
    public enum DateOperations
    {
        After,
        Before,
    }

    /// <summary>
    /// The settings of the TMX filter, which imports a TMX file as a bilingual document (in no part; written from the
    /// settings UI's use, 058): the languages, the property and date filters and their values read from a sample, the
    /// status of imported translations, and what the export writes of the units that were not imported.
    /// </summary>
    [Serializable]
    public class TMXConfig : ParagraphBasedConverterConfigBase
    {
        private const string Val_FilterName = "TMX filter";
        private const string Val_Version = "1";

        /// <summary>The sample the settings UI reads filter values and languages from.</summary>
        public string PrimarySample;

        /// <summary>Units whose source is empty are not imported.</summary>
        public bool SkipEmtpyLines = true;
        /// <summary>The export writes the units skipped for their empty source.</summary>
        public bool ExportEmptyLines = true;
        /// <summary>The export writes the units the filters excluded.</summary>
        public bool ExportExcludedLines = true;

        public bool DateFilter;
        public DateOperations DateOperation = DateOperations.After;
        public DateTime Date = DateTime.Now.Date;

        public bool SubjectFilter;
        public FilteringOperations SubjectOperation = FilteringOperations.And;
        public SortedDictionary<string, bool> SubjectList = new SortedDictionary<string, bool>();

        public bool ClientFilter;
        public FilteringOperations ClientOperation = FilteringOperations.And;
        public SortedDictionary<string, bool> ClientList = new SortedDictionary<string, bool>();

        public bool ProjectFilter;
        public FilteringOperations ProjectOperation = FilteringOperations.And;
        public SortedDictionary<string, bool> ProjectList = new SortedDictionary<string, bool>();

        public bool DomainFilter;
        public FilteringOperations DomainOperation = FilteringOperations.And;
        public SortedDictionary<string, bool> DomainList = new SortedDictionary<string, bool>();

        public bool ChangedByFilter;
        public FilteringOperations ChangedByOperation = FilteringOperations.And;
        public SortedDictionary<string, bool> ChangedByList = new SortedDictionary<string, bool>();

        /// <summary>Import the units the filters match (true) or the ones they don't.</summary>
        public bool ImportMatching = true;

        /// <summary>The status imported translations get.</summary>
        public ushort Status = TranslationStates.PreTranslated;

        public LanguageImportOptions LanguageImportOption = LanguageImportOptions.MainLanguageMatch;

        /// <summary>The file's language codes and the program's language each stands for ("___" for unknown).</summary>
        public SortedDictionary<string, string> LanguageMapping = new SortedDictionary<string, string>();

        public bool PopulatedFilterOptions;
        public bool PopulatedLanguageMappings;

        public TMXConfig()
            : base(false, false, false)
        {
        }

        public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, false, false, true, false, true);

        /// <summary>
        /// The values of the property filters that are on (the checked entries of each list) and the date.
        /// </summary>
        public FilteringOptions GetFilteringOptions()
        {
            var options = new FilteringOptions();
            options.ChangedByWhiteList.AddRange(checkedEntries(this.ChangedByList));
            options.ClientWhiteList.AddRange(checkedEntries(this.ClientList));
            options.DomainWhiteList.AddRange(checkedEntries(this.DomainList));
            options.ProjectWhiteList.AddRange(checkedEntries(this.ProjectList));
            options.SubjectWhiteList.AddRange(checkedEntries(this.SubjectList));
            options.Date = this.Date;
            return options;
        }

        private static IEnumerable<string> checkedEntries(SortedDictionary<string, bool> list)
        {
            return list.Where(p => p.Value).Select(p => p.Key);
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            var other = config as TMXConfig;
            if (other == null)
            {
                throw new InvalidDataException("Filter configuration resource data file does not match filter.");
            }
            if (ReferenceEquals(other, this))
            {
                return;
            }
            base.baseCopyData(other);
            using (var ms = new MemoryStream())
            {
                other.SaveDataContent(ms);
                ms.Position = 0;
                this.LoadDataContent(ms);
            }
            this.PrimarySample = other.PrimarySample;
        }

        public override void SaveDataContent(Stream stream)
        {
            using (var stm = new NonClosingStream(stream))
            using (var w = new XmlTextWriter(stm, Encoding.UTF8))
            {
                w.Formatting = Formatting.Indented;
                w.WriteStartElement("RentaZoFilterConfiguration");
                w.WriteAttributeString("filtername", Val_FilterName);
                w.WriteAttributeString("version", Val_Version);
                w.WriteAttributeString("skipemptylines", this.SkipEmtpyLines.ToString());
                w.WriteAttributeString("exportemptylines", this.ExportEmptyLines.ToString());
                w.WriteAttributeString("exportexcludedlines", this.ExportExcludedLines.ToString());
                w.WriteAttributeString("datefilter", this.DateFilter.ToString());
                w.WriteAttributeString("dateoperation", this.DateOperation.ToString());
                w.WriteAttributeString("date", XmlConvert.ToString(this.Date, XmlDateTimeSerializationMode.RoundtripKind));
                w.WriteAttributeString("importmatching", this.ImportMatching.ToString());
                w.WriteAttributeString("status", this.Status.ToString());
                w.WriteAttributeString("languageimportoption", this.LanguageImportOption.ToString());
                w.WriteAttributeString("populatedfilteroptions", this.PopulatedFilterOptions.ToString());
                w.WriteAttributeString("populatedlanguagemappings", this.PopulatedLanguageMappings.ToString());
                writeFilter(w, "subject", this.SubjectFilter, this.SubjectOperation, this.SubjectList);
                writeFilter(w, "client", this.ClientFilter, this.ClientOperation, this.ClientList);
                writeFilter(w, "project", this.ProjectFilter, this.ProjectOperation, this.ProjectList);
                writeFilter(w, "domain", this.DomainFilter, this.DomainOperation, this.DomainList);
                writeFilter(w, "changedby", this.ChangedByFilter, this.ChangedByOperation, this.ChangedByList);
                foreach (var pair in this.LanguageMapping)
                {
                    w.WriteStartElement("language");
                    w.WriteAttributeString("code", pair.Key);
                    w.WriteAttributeString("mapped", pair.Value);
                    w.WriteEndElement();
                }
                w.WriteFullEndElement();
            }
        }

        private static void writeFilter(XmlTextWriter w, string name, bool on, FilteringOperations op, SortedDictionary<string, bool> list)
        {
            w.WriteStartElement("filter");
            w.WriteAttributeString("name", name);
            w.WriteAttributeString("on", on.ToString());
            w.WriteAttributeString("operation", op.ToString());
            foreach (var pair in list)
            {
                w.WriteStartElement("value");
                w.WriteAttributeString("checked", pair.Value.ToString());
                w.WriteString(pair.Key);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        public override void LoadDataContent(Stream stream)
        {
            var doc = new XmlDocument();
            try
            {
                using (var reader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Ignore })
                {
                    doc.Load(reader);
                }
            }
            catch (XmlException e)
            {
                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.", e);
            }
            var root = doc.DocumentElement;
            if (root == null || root.Name != "RentaZoFilterConfiguration" || root.GetAttribute("filtername") != Val_FilterName
                || root.GetAttribute("version") != Val_Version)
            {
                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }

            this.SkipEmtpyLines = bool.Parse(root.GetAttribute("skipemptylines"));
            this.ExportEmptyLines = bool.Parse(root.GetAttribute("exportemptylines"));
            this.ExportExcludedLines = bool.Parse(root.GetAttribute("exportexcludedlines"));
            this.DateFilter = bool.Parse(root.GetAttribute("datefilter"));
            this.DateOperation = (DateOperations)Enum.Parse(typeof(DateOperations), root.GetAttribute("dateoperation"));
            this.Date = XmlConvert.ToDateTime(root.GetAttribute("date"), XmlDateTimeSerializationMode.RoundtripKind);
            this.ImportMatching = bool.Parse(root.GetAttribute("importmatching"));
            this.Status = ushort.Parse(root.GetAttribute("status"));
            this.LanguageImportOption = (LanguageImportOptions)Enum.Parse(typeof(LanguageImportOptions), root.GetAttribute("languageimportoption"));
            this.PopulatedFilterOptions = bool.Parse(root.GetAttribute("populatedfilteroptions"));
            this.PopulatedLanguageMappings = bool.Parse(root.GetAttribute("populatedlanguagemappings"));

            foreach (XmlElement filter in root.SelectNodes("filter"))
            {
                bool on = bool.Parse(filter.GetAttribute("on"));
                var op = (FilteringOperations)Enum.Parse(typeof(FilteringOperations), filter.GetAttribute("operation"));
                var list = new SortedDictionary<string, bool>();
                foreach (XmlElement value in filter.SelectNodes("value"))
                {
                    list[value.InnerText] = bool.Parse(value.GetAttribute("checked"));
                }
                switch (filter.GetAttribute("name"))
                {
                    case "subject": this.SubjectFilter = on; this.SubjectOperation = op; this.SubjectList = list; break;
                    case "client": this.ClientFilter = on; this.ClientOperation = op; this.ClientList = list; break;
                    case "project": this.ProjectFilter = on; this.ProjectOperation = op; this.ProjectList = list; break;
                    case "domain": this.DomainFilter = on; this.DomainOperation = op; this.DomainList = list; break;
                    case "changedby": this.ChangedByFilter = on; this.ChangedByOperation = op; this.ChangedByList = list; break;
                }
            }

            this.LanguageMapping = new SortedDictionary<string, string>();
            foreach (XmlElement language in root.SelectNodes("language"))
            {
                this.LanguageMapping[language.GetAttribute("code")] = language.GetAttribute("mapped");
            }
        }
    }
}
