using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;

namespace RentaZo.DocConverters.XLIFF2
{
    /// <summary>
    /// Paragraph-based filter for XLIFF 2.x files (in no part: written from its callers, the XLIFF filter's examination that
    /// hands 2.x files to it by name, its configuration and settings UI, and its file model). Import reads the file into
    /// XLIFF2FileObject, which writes the skeleton (every target to be filled holds an mmq-label placeholder) and gives a
    /// section a unit, a segment a part. Export puts the translated segments, in document order, in place of the
    /// placeholders of the skeleton.
    /// </summary>
    public class XLIFF2Converter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentConverter, IDocumentExaminer
    {
        public const bool IsBilingualConst = true;
        public const string ExtensionDescriptionConst = "XLIFF 2 Files (*.xlf, *.xlif, *.xliff)";
        private const string SkeletonName = "doc.mrd";
        private const string LabelName = "mmq-label";

        public override bool IsBilingual => IsBilingualConst;

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new XLIFF2Configuration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is XLIFF2Configuration;
        }

        public override string ToString()
        {
            return FilterConfigNames.XLIFF2;
        }

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            if (!IsMyConfiguration(documentConverterConfigurationBase))
            {
                throw new Exception("The given configuration is not this filter's configuration.");
            }
            var config = (XLIFF2Configuration)documentConverterConfigurationBase;
            var fileObject = new XLIFF2FileObject(config, !pbio.MustNotEmitBreakingWS);
            using (var input = FileSystem.File.OpenRead(pbio.FilePath))
            using (var reader = new XmlTextReader(input) { XmlResolver = null, WhitespaceHandling = WhitespaceHandling.All })
            using (var output = FileSystem.File.Create(Path.Combine(pbio.SkeletonStorageDir, SkeletonName)))
            using (var skeleton = new XmlTextWriter(output, new UTF8Encoding(false)))
            {
                fileObject.processXML(reader, skeleton);
            }
            var (sections, tagdef) = fileObject.toTranslatableSections(pbio.SkeletonStorageDir);
            return new ParagraphBasedImportResult
            {
                Sections = sections,
                ConfigAfterImport = config,
                TagDefinition = new TagDefinition(tagdef, config.SupportsBasicFormating, config.SupportsSuperSubScript, config.SupportsXmlCommands)
            };
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            var xliff2Config = (XLIFF2Configuration)config;
            XDocument doc;
            using (var input = FileSystem.File.OpenRead(Path.Combine(docExportInfo.SkeletonStorageDir, SkeletonName)))
            {
                doc = XDocument.Load(input, LoadOptions.PreserveWhitespace);
            }
            // Each imported segment left one placeholder in its target; each unit with imported segments is one section, a
            // segment one part of its target between structural tags, in document order. (Segments joined under "reflect
            // segmentation" give one part: their unit's first target takes it.)
            var units = doc.Descendants().Where(e => e.Name.LocalName == LabelName)
                .GroupBy(l => l.Ancestors().FirstOrDefault(e => e.Name.LocalName == "unit")).ToList();
            HashSet<string> cdataTargets = readCdataTargets(Path.Combine(docExportInfo.SkeletonStorageDir, "cdata_settings.txt"));
            for (int u = 0; u < units.Count; u++)
            {
                List<(SectionText text, SectionMeta meta)> parts = u < sections.Count ? splitTarget(sections[u]).ToList() : new List<(SectionText, SectionMeta)>();
                int segIndex = 0;
                foreach (XElement label in units[u].ToList())
                {
                    // The import recorded, by unit id and segment number within the unit, whether a target was CDATA only.
                    if (segIndex < parts.Count)
                    {
                        label.AddBeforeSelf(toNodes(parts[segIndex].text, label.Parent, cdataTargets.Contains(unitIdOf(label) + "," + segIndex)));
                        setState(xliff2Config, label.Parent?.Parent, parts[segIndex].meta);
                    }
                    label.Remove();
                    segIndex++;
                }
            }
            if (xliff2Config.ExportTrgLang && doc.Root != null && docExportInfo.LanguagePair != null)
            {
                doc.Root.SetAttributeValue("trgLang", LanguageData.GetIsoCode2LetterFromIsoCode3Letter(docExportInfo.LanguagePair.Target.ToString()));
            }
            using (var output = FileSystem.File.Create(docExportInfo.TargetPath))
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                doc.Save(writer);
            }
        }

        // The target parts of a section between its structural tags, each with the meta whose range it starts in.
        private static IEnumerable<(SectionText, SectionMeta)> splitTarget(TranslatableSection section)
        {
            var part = new SectionText();
            int start = 0;
            for (int i = 0; i <= section.Target.Length; i++)
            {
                if (i < section.Target.Length && !section.Target.Chars[i].IsStructuralTag)
                {
                    part.Chars.Add(section.Target.Chars[i]);
                    continue;
                }
                int metaIndex = section.TargetSegEndPoints.FindIndex(end => end > start);
                yield return (part, metaIndex >= 0 && metaIndex < section.MetaList.Count ? section.MetaList[metaIndex] : null);
                part = new SectionText();
                start = i + 1;
            }
        }

        // A target part as XML: text, mq:ch tags as their characters, mq:xliff2 tags as the inline elements they were
        // (their own attributes, without the mq: display ones), a translate="no" annotation as its kept markup.
        private static List<object> toNodes(SectionText text, XElement target, bool cdata)
        {
            XNamespace ns = target?.Name.Namespace ?? XNamespace.None;
            var root = new List<object>();
            var open = new Stack<XElement>();
            var sb = new StringBuilder();
            Action<object> add = node => { if (open.Count == 0) root.Add(node); else open.Peek().Add(node); };
            Action flush = () => { if (sb.Length > 0) { add(cdata ? new XCData(sb.ToString()) : new XText(sb.ToString())); sb.Clear(); } };
            foreach (SectionChar c in text.Chars)
            {
                if (c.Char.HasValue)
                {
                    sb.Append(c.Char.Value);
                    continue;
                }
                SectionTag tag = c.ITag;
                if (tag == null)
                    continue;
                string attr(string name) => tag.Attributes.FirstOrDefault(a => a.Name == name)?.Value;
                if (tag.Name == "mq:ch")
                {
                    sb.Append(attr("val"));
                    continue;
                }
                flush();
                string export = attr("mq:export");
                if (export != null)
                {
                    XElement wrapper = XElement.Parse("<r xmlns=\"" + ns.NamespaceName + "\">" + export + "</r>", LoadOptions.PreserveWhitespace);
                    foreach (XNode n in wrapper.Nodes().ToList())
                    {
                        n.Remove();
                        add(n);
                    }
                    continue;
                }
                if (tag.TagType == SectionTag.Types.Close)
                {
                    if (open.Count > 0)
                        open.Pop();
                    continue;
                }
                var element = new XElement(ns + (attr("mq:long") ?? tag.Name));
                foreach (SectionAttribute a in tag.Attributes)
                {
                    if (a.Name.StartsWith("mq:") || a.Name == "xmlns" || a.Name.StartsWith("xmlns:"))
                        continue;
                    int colon = a.Name.IndexOf(':');
                    XNamespace attrNs = colon < 0 ? XNamespace.None : (a.Name.StartsWith("xml:") ? XNamespace.Xml : target?.GetNamespaceOfPrefix(a.Name.Substring(0, colon)) ?? XNamespace.None);
                    element.SetAttributeValue(attrNs + a.Name.Substring(colon + 1), a.Value);
                }
                add(element);
                if (tag.TagType == SectionTag.Types.Open)
                    open.Push(element);
            }
            flush();
            return root;
        }

        // The unit id as the file model gives it: the ids of the enclosing groups and the unit's, joined by '-'.
        private static string unitIdOf(XElement label)
        {
            XElement unit = label.Ancestors().FirstOrDefault(e => e.Name.LocalName == "unit");
            if (unit == null)
                return "";
            IEnumerable<string> groups = unit.Ancestors().Where(e => e.Name.LocalName == "group").Reverse().Select(g => (string)g.Attribute("id") + "-");
            return string.Concat(groups) + (string)unit.Attribute("id");
        }

        // "unit,segment" keys of the targets the import found CDATA only (cdata_settings.txt: unit id with its commas
        // written as MQCOMMAQM, segment number, source CDATA only, target CDATA only).
        private HashSet<string> readCdataTargets(string path)
        {
            var result = new HashSet<string>();
            if (!FileSystem.File.Exists(path))
                return result;
            foreach (string line in FileSystem.File.ReadAllLines(path))
            {
                string[] fields = line.Split(',');
                if (fields.Length == 4 && bool.TryParse(fields[3], out bool cdata) && cdata)
                    result.Add(fields[0].Replace("MQCOMMAQM", ",") + "," + fields[1]);
            }
            return result;
        }

        // With "status at export" on, the segment gets the XLIFF 2 state that the export mapping gives for the row's state.
        private static void setState(XLIFF2Configuration config, XElement segment, SectionMeta meta)
        {
            if (!config.StatusAtExport || segment == null || meta == null || segment.Name.LocalName != "segment")
                return;
            Xliff2RentazoStateMapping mapping = config.RentaZoXliff2StateMapping
                .FirstOrDefault(m => TranslationStatusWrapper.ToCommonTranslatonState(m.RentaZoStateEnum) == meta.TranslationState);
            if (mapping != null)
                segment.SetAttributeValue("state", mapping.XliffState);
        }

        #region IDocumentExaminer

        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask> { input };
        }

        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask> { input };
        }

        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }

        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
