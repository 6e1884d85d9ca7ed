using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;

namespace RentaZo.DocConverters.TMXFilter
{
    /// <summary>
    /// The TMX filter (in no part; the factory names it RentaZo.DocConverters.TMXFilter.TMXFilter, its settings are
    /// <see cref="TMXConfig"/>): imports a TMX file as a bilingual document, a row a translation unit (source and target
    /// language variant, inline elements as tags), with the settings' language, property and date filters; the export
    /// writes the translations into the units' target variants and keeps or drops the units that were not imported.
    /// </summary>
    public class TMXFilter : ParagraphBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "TMX files (*.tmx)";

        private const string SkeletonFile = "doc.tmx";
        private const string UnitsFile = "units.txt";
        private const string TagXmlAttribute = "mqxml";
        private const char Imported = 'I', Excluded = 'E', SkippedEmpty = 'S';

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase configBase)
        {
            var config = configBase as TMXConfig;
            if (config == null)
            {
                throw new Exception("Wrong configuration.");
            }

            XmlDocument doc = Load(pbio.FilePath);
            string targetLang = pbio.TargetLangCodes != null && pbio.TargetLangCodes.Length > 0 ? pbio.TargetLangCodes[0] : null;
            var filtering = config.GetFilteringOptions();

            var result = new ParagraphBasedImportResult();
            result.ConfigAfterImport = config;
            result.PreviewSucceeded = PreviewState.NotSupported;
            result.Sections = new List<TranslatableSection>();
            result.TagDefinition = TagDefinition.CreateEmpty();

            var units = new StringBuilder();
            foreach (XmlElement tu in doc.GetElementsByTagName("tu"))
            {
                XmlElement srcTuv, trgTuv;
                if (!findVariants(tu, doc, pbio.SourceLangCode, targetLang, config, out srcTuv, out trgTuv) || !matchesFilters(tu, config, filtering))
                {
                    units.Append(Excluded);
                    continue;
                }
                SectionText source = readSegment(srcTuv);
                if (config.SkipEmtpyLines && source.Length == 0)
                {
                    units.Append(SkippedEmpty);
                    continue;
                }

                SectionText target = trgTuv != null ? readSegment(trgTuv) : new SectionText();
                // A unit is one segment: the framework does not segment it further.
                var section = new TranslatableSection(source, target, SectionSegmentationMode.NoSegmentation, SectionSplitJoinMode.NothingAllowed, false);
                SectionMeta meta = section.CreateNewMeta(false, source.Length, target.Length);
                meta.PartLabels.Add(result.Sections.Count);
                if (target.Length > 0)
                {
                    meta.TranslationState = config.Status;
                }
                string tuid = tu.GetAttribute("tuid");
                if (!string.IsNullOrEmpty(tuid))
                {
                    meta.Context = tuid;
                }
                result.Sections.Add(section);
                units.Append(Imported);
            }

            File.Copy(pbio.FilePath, Path.Combine(pbio.SkeletonStorageDir, SkeletonFile), true);
            File.WriteAllText(Path.Combine(pbio.SkeletonStorageDir, UnitsFile), units.ToString());
            return result;
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase configBase)
        {
            var config = configBase as TMXConfig;
            if (config == null)
            {
                throw new Exception("Wrong configuration.");
            }

            XmlDocument doc = Load(Path.Combine(docExportInfo.SkeletonStorageDir, SkeletonFile));
            string units = File.ReadAllText(Path.Combine(docExportInfo.SkeletonStorageDir, UnitsFile));
            string targetLang = docExportInfo.LanguagePair.Target.LangCode;
            var tus = doc.GetElementsByTagName("tu").Cast<XmlElement>().ToList();
            if (tus.Count != units.Length)
            {
                throw new InvalidDataException("The document's skeleton does not match its translation units.");
            }

            int sectionIndex = 0;
            for (int i = 0; i < tus.Count; i++)
            {
                XmlElement tu = tus[i];
                switch (units[i])
                {
                    case Imported:
                        XmlElement srcTuv, trgTuv;
                        findVariants(tu, doc, docExportInfo.LanguagePair.Source.LangCode, targetLang, config, out srcTuv, out trgTuv);
                        if (trgTuv == null)
                        {
                            trgTuv = doc.CreateElement("tuv");
                            trgTuv.SetAttribute("xml:lang", LanguageData.GetLocaleCodeFromIsoCode3Letter(targetLang) ?? targetLang);
                            tu.AppendChild(trgTuv);
                        }
                        writeSegment(trgTuv, sections[sectionIndex++].Target);
                        break;
                    case Excluded:
                        if (!config.ExportExcludedLines)
                        {
                            tu.ParentNode.RemoveChild(tu);
                        }
                        break;
                    case SkippedEmpty:
                        if (!config.ExportEmptyLines)
                        {
                            tu.ParentNode.RemoveChild(tu);
                        }
                        break;
                }
            }

            using (var writer = new XmlTextWriter(docExportInfo.TargetPath, new UTF8Encoding(false)))
            {
                doc.Save(writer);
            }
        }

        /// <summary>
        /// Loads a TMX file; what is no TMX is refused with the filter's own message.
        /// </summary>
        internal static XmlDocument Load(string path)
        {
            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            try
            {
                using (var reader = new XmlTextReader(path) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })
                {
                    doc.Load(reader);
                }
            }
            catch (XmlException e)
            {
                throw new InvalidDataException(string.Format(RentaZoResourceManager.Instance.GetString("TMXFilter.NotTmxFile"), Path.GetFileName(path)) + " " + e.Message, e);
            }
            if (doc.DocumentElement == null || doc.DocumentElement.LocalName != "tmx")
            {
                throw new InvalidDataException(string.Format(RentaZoResourceManager.Instance.GetString("TMXFilter.NotTmxFile"), Path.GetFileName(path)));
            }
            return doc;
        }

        /// <summary>The language of a variant (xml:lang, or the older lang attribute).</summary>
        internal static string VariantLanguage(XmlElement tuv)
        {
            string lang = tuv.GetAttribute("xml:lang");
            return string.IsNullOrEmpty(lang) ? tuv.GetAttribute("lang") : lang;
        }

        /// <summary>
        /// The program's language code for a TMX code: the settings' mapping when it has one, else the code's own.
        /// </summary>
        internal static string ProgramLanguage(string tmxCode, TMXConfig config)
        {
            if (config != null && config.LanguageMapping.TryGetValue(tmxCode, out string mapped) && mapped != Preprocess.UnknownLanguageCode)
            {
                return mapped;
            }
            return LanguageData.GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(tmxCode) ?? LanguageData.GetIsoCode3LetterFromLanguageCode(tmxCode);
        }

        private static bool languageMatches(string variantLang, string docLang, LanguageImportOptions option)
        {
            if (string.IsNullOrEmpty(variantLang) || string.IsNullOrEmpty(docLang))
            {
                return false;
            }
            if (option == LanguageImportOptions.ExactlySameLanguage)
            {
                return string.Equals(variantLang, docLang, StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(LangCodeHelper.GetMainLangCode(variantLang), LangCodeHelper.GetMainLangCode(docLang), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The unit's source and target variants for the document's languages; false when the unit has none for the
        /// source (with all languages: when it has no variant at all).
        /// </summary>
        private static bool findVariants(XmlElement tu, XmlDocument doc, string sourceLang, string targetLang, TMXConfig config,
            out XmlElement srcTuv, out XmlElement trgTuv)
        {
            var tuvs = tu.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "tuv").ToList();
            var matchOption = config.LanguageImportOption == LanguageImportOptions.AllLanguages ? LanguageImportOptions.MainLanguageMatch : config.LanguageImportOption;
            XmlElement src = tuvs.FirstOrDefault(t => languageMatches(ProgramLanguage(VariantLanguage(t), config), sourceLang, matchOption));
            XmlElement trg = tuvs.FirstOrDefault(t => t != src && languageMatches(ProgramLanguage(VariantLanguage(t), config), targetLang, matchOption));
            if (src == null && config.LanguageImportOption == LanguageImportOptions.AllLanguages)
            {
                // The unit's own source language (srclang of the unit or the header), else its first variant.
                string srcLang = tu.GetAttribute("srclang");
                if (string.IsNullOrEmpty(srcLang))
                {
                    srcLang = (doc.GetElementsByTagName("header").OfType<XmlElement>().FirstOrDefault())?.GetAttribute("srclang");
                }
                src = tuvs.FirstOrDefault(t => string.Equals(VariantLanguage(t), srcLang, StringComparison.OrdinalIgnoreCase) && t != trg)
                    ?? tuvs.FirstOrDefault(t => t != trg);
            }
            srcTuv = src;
            trgTuv = trg;
            return srcTuv != null;
        }

        /// <summary>
        /// Whether a unit passes the property and date filters that are on, each joined to the ones before it by its
        /// operation; the settings' import-matching choice decides whether the matching or the other units go in.
        /// </summary>
        private static bool matchesFilters(XmlElement tu, TMXConfig config, FilteringOptions filtering)
        {
            bool? result = null;
            void join(bool on, FilteringOperations op, Func<bool> test)
            {
                if (!on)
                {
                    return;
                }
                bool value = test();
                result = result == null ? value : op == FilteringOperations.And ? result.Value && value : result.Value || value;
            }

            join(config.DateFilter, FilteringOperations.And, () =>
            {
                DateTime? date = Preprocess.ChangeDate(tu);
                return date != null && (config.DateOperation == DateOperations.After ? date.Value >= filtering.Date : date.Value < filtering.Date);
            });
            join(config.SubjectFilter, config.SubjectOperation, () => Preprocess.Properties(tu, Preprocess.SubjectProp).Any(filtering.SubjectWhiteList.Contains));
            join(config.ClientFilter, config.ClientOperation, () => Preprocess.Properties(tu, Preprocess.ClientProp).Any(filtering.ClientWhiteList.Contains));
            join(config.ProjectFilter, config.ProjectOperation, () => Preprocess.Properties(tu, Preprocess.ProjectProp).Any(filtering.ProjectWhiteList.Contains));
            join(config.DomainFilter, config.DomainOperation, () => Preprocess.Properties(tu, Preprocess.DomainProp).Any(filtering.DomainWhiteList.Contains));
            join(config.ChangedByFilter, config.ChangedByOperation, () => Preprocess.ChangedBy(tu).Any(filtering.ChangedByWhiteList.Contains));

            if (result == null)
            {
                return true;
            }
            return result.Value == config.ImportMatching;
        }

        /// <summary>
        /// A variant's segment as section text: its text, and its inline elements (bpt, ept, ph, it, ut, hi) as tags
        /// that keep their XML for the export.
        /// </summary>
        private static SectionText readSegment(XmlElement tuv)
        {
            var text = new SectionText();
            XmlElement seg = tuv.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "seg");
            if (seg != null)
            {
                appendContent(text, seg);
            }
            return text;
        }

        private static void appendContent(SectionText text, XmlNode parent)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlText || node is XmlWhitespace || node is XmlSignificantWhitespace || node is XmlCDataSection)
                {
                    text.AppendString(node.Value);
                }
                else if (node is XmlElement e)
                {
                    if (e.LocalName == "hi" || e.LocalName == "sub")
                    {
                        // Highlighting and sub-flows wrap text: an open and a close tag around their content.
                        var open = new SectionTag(SectionTag.Types.Open, e.LocalName);
                        open.Attributes.Add(new SectionAttribute(TagXmlAttribute, startTagXml(e)));
                        text.AppendITag(open);
                        appendContent(text, e);
                        var close = new SectionTag(SectionTag.Types.Close, e.LocalName);
                        close.Attributes.Add(new SectionAttribute(TagXmlAttribute, "</" + e.Name + ">"));
                        text.AppendITag(close);
                    }
                    else
                    {
                        var type = e.LocalName == "bpt" ? SectionTag.Types.Open : e.LocalName == "ept" ? SectionTag.Types.Close : SectionTag.Types.Empty;
                        var tag = new SectionTag(type, e.LocalName);
                        tag.Attributes.Add(new SectionAttribute(TagXmlAttribute, e.OuterXml));
                        text.AppendITag(tag);
                    }
                }
            }
        }

        private static string startTagXml(XmlElement e)
        {
            var builder = new StringBuilder("<" + e.Name);
            foreach (XmlAttribute a in e.Attributes)
            {
                builder.Append(' ').Append(a.Name).Append("=\"").Append(System.Security.SecurityElement.Escape(a.Value)).Append('"');
            }
            return builder.Append('>').ToString();
        }

        /// <summary>
        /// Writes a translation into a variant's segment: text escaped, tags as the XML they were read from.
        /// </summary>
        private static void writeSegment(XmlElement tuv, SectionText target)
        {
            XmlElement seg = tuv.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "seg");
            if (seg == null)
            {
                seg = tuv.OwnerDocument.CreateElement("seg");
                tuv.AppendChild(seg);
            }
            var xml = new StringBuilder();
            for (int i = 0; i < target.Length; i++)
            {
                var ch = target.Chars[i];
                if (ch.ITag == null)
                {
                    if (ch.Char.HasValue)
                    {
                        xml.Append(System.Security.SecurityElement.Escape(ch.Char.Value.ToString()));
                    }
                    continue;
                }
                var raw = ch.ITag.Attributes.FirstOrDefault(a => a.Name == TagXmlAttribute);
                if (raw != null)
                {
                    xml.Append(raw.Value);
                }
            }
            seg.InnerXml = xml.ToString();
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new TMXConfig();
        }

        public override string ToString()
        {
            return "TMX filter";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is TMXConfig;
        }
    }
}
