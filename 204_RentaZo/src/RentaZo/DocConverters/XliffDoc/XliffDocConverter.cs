// Written from its callers (the class is in no part): DocConverterNames.XliffDoc (148) names it; 193's XLIFF filter
// (XLIFFConverter.TagsAndExamine.cs ExamineFile) hands a file that XliffDocCheck recognises as XLIFF:doc to it through the filter
// factory; 222's QA add-in imports an XLIFF:doc answer with it; 064 and 091 show its settings (XliffDocConverterConfig).
// The XLIFF 1.2 based XLIFF:doc file: each trans-unit is one segment (its source, its target where present, the target's
// state mapped through the configuration's import mapping; a translate="no" unit imported locked or left out, as the
// configuration says). Export writes the translated targets into a copy of the original, the state mapped through the
// export mapping. Unless the configuration imports the file as one document, each file element is a document of its own
// (its number in the configuration's MultipleSourceFileNumber), which the configuration's UniteExports joins on export.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XliffDoc
{
    public class XliffDocConverter : ParagraphBasedConverterBase, IDocumentExaminer
    {
        public const string ExtensionDescriptionConst = "XLIFF:doc files (*.xlf, *.xliff)";
        private const string XliffNs = "urn:oasis:names:tc:xliff:document:1.2";
        private const string SkeletonFile = "doc.mrd";

        public override bool IsBilingual { get { return true; } }

        public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

        /// <summary>The filter name that the configuration's file carries ("filtername").</summary>
        public override string ToString()
        {
            return "XLIFF:doc filter";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is XliffDocConverterConfig;
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new XliffDocConverterConfig();
        }

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            var config = (XliffDocConverterConfig)documentConverterConfigurationBase;
            XmlDocument doc = load(pbio.FilePath);
            var result = new ParagraphBasedImportResult { Sections = new List<TranslatableSection>(), ConfigAfterImport = config };
            var tagNames = new List<string>();
            foreach (XmlElement tu in transUnits(doc, config))
            {
                XmlElement target = tu["target", XliffNs];
                var section = new TranslatableSection(toSectionText(tu["source", XliffNs], tagNames),
                    target == null || !target.HasChildNodes ? null : toSectionText(target, tagNames),
                    SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit, SectionSplitJoinMode.NoJoinPrevNext);
                SectionMeta meta = section.CreateNewMeta(false, section.Source.Length, section.Target == null ? 0 : section.Target.Length);
                if (tu.GetAttribute("translate") == "no")
                    meta.Locked = true;
                XliffDocStateRentaZoStateMapping map = target == null ? null
                    : config.XliffDocRentaZoStateMapping.FirstOrDefault(m => m.XliffDocState == target.GetAttribute("state"));
                if (map != null)
                    meta.TranslationState = stateValue(section.Target == null || section.Target.Length == 0 ? map.RentaZoStateEmpty : map.RentaZoStateNonEmpty);
                meta.PartLabels.Add(result.Sections.Count + 1);
                result.Sections.Add(section);
            }
            result.TagDefinition = new TagDefinition(tagNames.Select(n => new TagDefinitionElement(n, TagDefinitionElement.RequiredType.Normal,
                new List<TagDefinitionAttribute>())).ToList(), config.SupportsBasicFormating, config.SupportsSuperSubScript, config.SupportsXmlCommands);
            FileSystem.Directory.CreateDirectory(pbio.SkeletonStorageDir);
            FileSystem.File.Copy(pbio.FilePath, Path.Combine(pbio.SkeletonStorageDir, SkeletonFile), true);
            return result;
        }

        /// <summary>
        /// The sections come back in the order of the imported trans-units, which the same configuration picks again from the
        /// copy of the original.
        /// </summary>
        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            var cfg = (XliffDocConverterConfig)config;
            XmlDocument doc = load(Path.Combine(docExportInfo.SkeletonStorageDir, SkeletonFile));
            List<XmlElement> units = transUnits(doc, cfg).ToList();
            // The export mapping's row states as values, looked up once for all the units.
            var exportStates = cfg.rentaZoXliffDocStateMapping.Select(m => new { Value = stateValue(m.RentaZoState), m.XliffDocState }).ToList();
            for (int i = 0; i < units.Count && i < sections.Count; i++)
            {
                if (sections[i].Target == null || sections[i].Target.Length == 0)
                    continue;
                XmlElement tu = units[i];
                XmlElement target = tu["target", XliffNs] ?? (XmlElement)tu.InsertAfter(doc.CreateElement("target", XliffNs), tu["source", XliffNs]);
                // The tags of the source and the old target, so that an inline code goes back with its content.
                List<XmlElement> known = tu["source", XliffNs].GetElementsByTagName("*").Cast<XmlElement>()
                    .Concat(target.GetElementsByTagName("*").Cast<XmlElement>()).ToList();
                writeSectionText(target, sections[i].Target, known);
                SectionMeta meta = sections[i].MetaList.FirstOrDefault();
                var map = meta == null || !meta.TranslationStateSet ? null
                    : exportStates.FirstOrDefault(m => m.Value == meta.TranslationState);
                if (map != null)
                    target.SetAttribute("state", map.XliffDocState);
            }
            using (Stream stream = FileSystem.File.Create(docExportInfo.TargetPath))
                doc.Save(stream);
        }

        private XmlDocument load(string path)
        {
            var doc = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            try
            {
                using (Stream stream = FileSystem.File.OpenRead(path))
                    doc.Load(stream);
            }
            catch (XmlException e)
            {
                throw new Exception("The file is not an XLIFF:doc document: " + e.Message, e);
            }
            if (doc.DocumentElement.LocalName != "xliff" || doc.DocumentElement.NamespaceURI != XliffNs)
                throw new Exception("The file is not an XLIFF:doc document: its root element is " + doc.DocumentElement.Name + ".");
            return doc;
        }

        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask> { input };
        }

        /// <summary>
        /// A file of several file elements, not imported as one document, becomes one task for each file element, the tasks
        /// one document group whose export the configuration's UniteExports joins.
        /// </summary>
        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            XliffDocConverterConfig config = ownConfig(input.ImportOptions.ImportConfig);
            int files = 1;
            try
            {
                if (!config.ImportAsOneDocument)
                    files = load(input.ImportOptions.OriginalPath).GetElementsByTagName("file", XliffNs).Count;
            }
            catch (Exception)
            {
                // A file that is not XLIFF:doc stays one task, which its import refuses.
            }
            if (files < 2)
                return new List<ImportTask> { input };
            Guid multiDocGroupId = Guid.NewGuid();
            return Enumerable.Range(1, files).Select(number =>
            {
                ImportTask part = input.CloneForTaskReproduction();
                DocumentConverterConfigurationBase partConfig = input.ImportOptions.ImportConfig.Clone();
                ownConfig(partConfig).MultipleSourceFileNumber = number;
                part.ImportOptions.SetImportConfigAndMetaData(partConfig, input.ImportOptions.ImportMetaData, true);
                part.MultiDocGroupId = multiDocGroupId;
                part.LangIndependentGroupId = input.LangIndependentGroupId;
                return part;
            }).ToList();
        }

        /// <summary>This filter's configuration, also as the first link of a filter chain.</summary>
        private static XliffDocConverterConfig ownConfig(DocumentConverterConfigurationBase config)
        {
            return (XliffDocConverterConfig)(config is IChainedConfig chained ? chained.GetFirstFilterConfiguration() : config);
        }

        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }

        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            return false;
        }

        /// <summary>
        /// The trans-units that have text to translate, in document order, of the whole file or of the document's file
        /// element; those marked translate="no" only when the configuration imports them (as locked).
        /// </summary>
        private static IEnumerable<XmlElement> transUnits(XmlDocument doc, XliffDocConverterConfig config)
        {
            IEnumerable<XmlElement> files = doc.GetElementsByTagName("file", XliffNs).Cast<XmlElement>();
            if (!config.ImportAsOneDocument)
                files = files.Skip(config.MultipleSourceFileNumber - 1).Take(1);
            return files.SelectMany(f => f.GetElementsByTagName("trans-unit", XliffNs).Cast<XmlElement>())
                .Where(tu => (config.ImportNoTransUnits || tu.GetAttribute("translate") != "no")
                    && tu["source", XliffNs] != null && tu["source", XliffNs].InnerText.Trim().Length > 0);
        }

        /// <summary>The value of a TranslationStates field named in the state mappings.</summary>
        private static ushort stateValue(string name)
        {
            FieldInfo field = typeof(TranslationStates).GetFields().FirstOrDefault(f => f.FieldType == typeof(ushort) && f.Name == name);
            return field == null ? (ushort)0 : (ushort)field.GetValue(null);
        }

        /// <summary>
        /// Text stays text; g and mrk become an opening and a closing tag around their content; the other inline elements
        /// (x, bx, ex, ph, bpt, ept, it) one empty tag, their native code left in the file. The tags keep the attributes.
        /// </summary>
        private static SectionText toSectionText(XmlElement element, List<string> tagNames)
        {
            var text = new SectionText();
            appendNodes(text, element, tagNames);
            return text;
        }

        private static void appendNodes(SectionText text, XmlNode parent, List<string> tagNames)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlCharacterData && !(node is XmlComment))
                {
                    text.AppendString(node.Value);
                    continue;
                }
                var element = node as XmlElement;
                if (element == null)
                    continue;
                if (!tagNames.Contains(element.LocalName))
                    tagNames.Add(element.LocalName);
                bool paired = element.LocalName == "g" || element.LocalName == "mrk";
                var tag = new SectionTag(paired ? SectionTag.Types.Open : SectionTag.Types.Empty, element.LocalName);
                foreach (XmlAttribute a in element.Attributes)
                {
                    if (a.Prefix != "xmlns" && a.Name != "xmlns")
                        tag.Attributes.Add(new SectionAttribute(a.Name, a.Value));
                }
                text.AppendITag(tag);
                if (!paired)
                    continue;
                appendNodes(text, element, tagNames);
                text.AppendITag(new SectionTag(SectionTag.Types.Close, element.LocalName));
            }
        }

        /// <summary>
        /// Writes the text into the element; a tag becomes a copy of the element of the unit that it came from (an empty tag
        /// with its content), or a new element with the tag's attributes.
        /// </summary>
        private static void writeSectionText(XmlElement into, SectionText text, List<XmlElement> known)
        {
            XmlDocument doc = into.OwnerDocument;
            while (into.HasChildNodes)
                into.RemoveChild(into.FirstChild);
            var open = new Stack<XmlElement>();
            XmlElement current = into;
            foreach (SectionChar c in text.Chars)
            {
                if (c.Char.HasValue)
                {
                    current.AppendChild(doc.CreateTextNode(c.Char.Value.ToString()));
                    continue;
                }
                SectionTag t = c.ITag;
                if (t == null)
                    continue;
                if (t.TagType == SectionTag.Types.Close)
                {
                    if (open.Count > 0)
                        current = open.Pop();
                    continue;
                }
                XmlElement from = known.FirstOrDefault(k => k.LocalName == t.Name && t.Attributes.All(a => k.GetAttribute(a.Name) == a.Value));
                XmlElement e = from != null ? (XmlElement)from.CloneNode(t.TagType == SectionTag.Types.Empty) : doc.CreateElement(t.Name, XliffNs);
                if (from == null)
                {
                    foreach (SectionAttribute a in t.Attributes)
                        e.SetAttribute(a.Name, a.Value);
                }
                current.AppendChild(e);
                if (t.TagType == SectionTag.Types.Open)
                {
                    open.Push(current);
                    current = e;
                }
            }
            into.Normalize();
        }
    }
}
