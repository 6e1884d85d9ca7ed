using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// The SDLXLIFF filter: every segment of a trans-unit (an mrk mtype="seg" of its seg-source, or the whole source of an
    /// unsegmented unit) becomes a section, its target mrk the section's target, its sdl:seg the lock and the state. The
    /// original is kept in the skeleton folder with the list of imported segments; export writes the targets into it.
    /// </summary>
    public class SDLXLIFFConverter : ParagraphBasedConverterBase
    {
        private const string XliffNs = "urn:oasis:names:tc:xliff:document:1.2";
        private const string SdlNs = "http://sdl.com/FileTypes/SdlXliff/1.0";
        private const string SkeletonFile = "doc.mrd";
        private const string SegmentListFile = "segments.txt";

        public override bool IsBilingual { get { return true; } }

        /// <summary>The name under which the package's project file (.sdlproj) is kept in the skeleton folder.</summary>
        public const string ProjectFileName = "project.sdlproj";

        /// <summary>The inline elements whose content (native code) is kept whole in the tag.</summary>
        public static readonly string[] SpecialTags = { "bpt", "ept", "ph", "it" };

        /// <summary>
        /// The tag as markup: an opening tag with its attributes, a closing tag, or an empty tag.
        /// </summary>
        internal static string getStringFromSectionTag(SectionTag tag)
        {
            if (tag.TagType == SectionTag.Types.Close)
                return "</" + tag.Name + ">";
            var sb = new System.Text.StringBuilder("<" + tag.Name);
            foreach (SectionAttribute a in tag.Attributes)
                sb.Append(' ').Append(a.Name).Append("=\"").Append(System.Security.SecurityElement.Escape(a.Value)).Append('"');
            return sb.Append(tag.TagType == SectionTag.Types.Empty ? "/>" : ">").ToString();
        }

        public const string ExtensionDescriptionConst = "SDLXLIFF files (*.sdlxliff)";

        public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

        public override string ToString()
        {
            return "SDLXLIFF filter";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is SDLXLIFFConfig;
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new SDLXLIFFConfig();
        }

        /// <summary>
        /// True when the file's languages fit the project's as the configuration's LanguageImportOption asks (the whole code,
        /// or only the main language before '-' or '_'); an unsegmented file may have no target language.
        /// </summary>
        public static bool DoLanguagesMatch(string fileSource, string fileTarget, string projSourceLangCode, string projTargetLangCode,
            SDLXLIFFConfig config, bool unSegmentedFile)
        {
            if (config.LanguageImportOption == LanguageImportOptions.AnyLanguage)
                return true;
            bool exact = config.LanguageImportOption == LanguageImportOptions.ExactLanguageMatch;
            return sameLanguage(fileSource, projSourceLangCode, exact)
                && ((unSegmentedFile && string.IsNullOrEmpty(fileTarget)) || sameLanguage(fileTarget, projTargetLangCode, exact));
        }

        private static bool sameLanguage(string fileLang, string projLang, bool exact)
        {
            if (string.IsNullOrEmpty(fileLang) || string.IsNullOrEmpty(projLang))
                return false;
            string a = (LanguageData.GetIsoCode3LetterFromLanguageCode(fileLang) ?? fileLang).ToLowerInvariant();
            string b = projLang.ToLowerInvariant();
            return exact ? a == b : a.Split('-', '_')[0] == b.Split('-', '_')[0];
        }

        /// <summary>
        /// The source and target language of the first file element; false when the file has none or is not XML.
        /// </summary>
        public static bool TryGetLanguagesFromFile(string filePath, out string sourceLang, out string targetLang)
        {
            sourceLang = targetLang = null;
            try
            {
                using (var reader = new XmlTextReader(filePath) { XmlResolver = null })
                {
                    if (!reader.ReadToFollowing("file", XliffNs))
                        return false;
                    sourceLang = reader.GetAttribute("source-language");
                    targetLang = reader.GetAttribute("target-language");
                    return sourceLang != null;
                }
            }
            catch (XmlException)
            {
                return false;
            }
        }

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            var config = (SDLXLIFFConfig)documentConverterConfigurationBase;
            XmlDocument doc = load(pbio.FilePath);
            var result = new ParagraphBasedImportResult { Sections = new List<TranslatableSection>(), ConfigAfterImport = config };
            var tagNames = new List<string>();
            var imported = new List<string>();
            string target = pbio.TargetLangCodes != null && pbio.TargetLangCodes.Length > 0 ? pbio.TargetLangCodes[0] : null;
            foreach (Segment seg in segments(doc, config, pbio.SourceLangCode, target))
            {
                var sjMode = config.KeepSegmentation ? SectionSplitJoinMode.NothingAllowed : SectionSplitJoinMode.NoJoinPrevNext;
                var section = new TranslatableSection(toSectionText(seg.Source, tagNames),
                    seg.Target == null || !seg.Target.HasChildNodes ? null : toSectionText(seg.Target, tagNames),
                    SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit, sjMode);
                SectionMeta meta = section.CreateNewMeta(false, section.Source.Length, section.Target == null ? 0 : section.Target.Length);
                if (config.ImportTransUnitIDAsContextID)
                    meta.Context = seg.TuId;
                if (seg.Defs != null)
                {
                    meta.Locked = seg.Defs.GetAttribute("locked") == "true";
                    XliffStateRentaZoStateMapping map = importMapping(config, seg.Defs.GetAttribute("conf"), seg.Defs.GetAttribute("origin"));
                    if (config.MapStatesAtImport && map != null)
                        meta.TranslationState = map.RentaZoState.Value;
                }
                meta.PartLabels.Add(result.Sections.Count + 1);
                result.Sections.Add(section);
                imported.Add(seg.TuId + "\t" + seg.Mid);
            }
            result.TagDefinition = new TagDefinition(tagNames.Select(n => new TagDefinitionElement(n, TagDefinitionElement.RequiredType.Normal,
                new List<TagDefinitionAttribute>())).ToList(), config.SupportsBasicFormating, config.SupportsSuperSubScript, config.SupportsXmlCommands);
            Directory.CreateDirectory(pbio.SkeletonStorageDir);
            File.Copy(pbio.FilePath, Path.Combine(pbio.SkeletonStorageDir, SkeletonFile), true);
            File.WriteAllLines(Path.Combine(pbio.SkeletonStorageDir, SegmentListFile), imported);
            return result;
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            var cfg = (SDLXLIFFConfig)config;
            XmlDocument doc = load(Path.Combine(docExportInfo.SkeletonStorageDir, SkeletonFile));
            string[] imported = File.ReadAllLines(Path.Combine(docExportInfo.SkeletonStorageDir, SegmentListFile));
            var ns = namespaces(doc);
            for (int i = 0; i < imported.Length && i < sections.Count; i++)
            {
                TranslatableSection section = sections[i];
                if (section.Target == null || section.Target.Length == 0)
                    continue;
                string[] ids = imported[i].Split('\t');
                var tu = (XmlElement)doc.SelectSingleNode("//x:trans-unit[@id=" + literal(ids[0]) + "]", ns);
                XmlElement targetElement = tu.SelectSingleNode("x:target", ns) as XmlElement;
                if (targetElement == null)
                {
                    targetElement = doc.CreateElement("target", XliffNs);
                    XmlNode after = tu.SelectSingleNode("x:seg-source", ns) ?? tu.SelectSingleNode("x:source", ns);
                    tu.InsertAfter(targetElement, after);
                }
                XmlElement into = targetElement;
                if (ids[1].Length > 0)
                {
                    into = targetElement.SelectSingleNode(".//x:mrk[@mtype='seg' and @mid=" + literal(ids[1]) + "]", ns) as XmlElement;
                    if (into == null)
                    {
                        into = doc.CreateElement("mrk", XliffNs);
                        into.SetAttribute("mtype", "seg");
                        into.SetAttribute("mid", ids[1]);
                        targetElement.AppendChild(into);
                    }
                }
                writeSectionText(into, section.Target);
                var defs = tu.SelectSingleNode("sdl:seg-defs/sdl:seg[@id=" + literal(ids[1]) + "]", ns) as XmlElement;
                SectionMeta meta = section.MetaList.FirstOrDefault();
                if (defs != null && cfg.MapStatesAtExport && meta != null && meta.TranslationStateSet)
                {
                    XliffStateRentaZoStateMapping map = cfg.rentaZoXliffSDLStateMapping.FirstOrDefault(m => m.RentaZoState.Value == meta.TranslationState);
                    if (map != null && map.XliffState == "(not specified)")
                        defs.RemoveAttribute("conf");
                    else if (map != null)
                        defs.SetAttribute("conf", map.XliffState);
                    if (map != null && !map.XliffOrigin.StartsWith("("))
                        defs.SetAttribute("origin", map.XliffOrigin);
                }
            }
            doc.Save(docExportInfo.TargetPath);
        }

        private class Segment
        {
            public string TuId, Mid;
            public XmlElement Source, Target, Defs;
        }

        private static XmlDocument load(string path)
        {
            var doc = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            doc.Load(path);
            if (doc.DocumentElement.LocalName != "xliff")
                throw new XmlException("The file is not an XLIFF document: its root element is " + doc.DocumentElement.Name + ".");
            return doc;
        }

        internal static XmlNamespaceManager namespaces(XmlDocument doc)
        {
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("x", XliffNs);
            ns.AddNamespace("sdl", SdlNs);
            return ns;
        }

        internal static string literal(string s)
        {
            return s.Contains("'") ? "\"" + s + "\"" : "'" + s + "'";
        }

        /// <summary>
        /// The segments of the translatable trans-units of the files whose languages match, in document order.
        /// </summary>
        private static IEnumerable<Segment> segments(XmlDocument doc, SDLXLIFFConfig config, string sourceLang, string targetLang)
        {
            var ns = namespaces(doc);
            foreach (XmlElement file in doc.SelectNodes("//x:file", ns))
            {
                string target = file.GetAttribute("target-language");
                bool segmented = file.SelectSingleNode(".//x:seg-source//x:mrk[@mtype='seg']", ns) != null;
                if (!DoLanguagesMatch(file.GetAttribute("source-language"), target, sourceLang, targetLang, config, !segmented))
                    continue;
                foreach (XmlElement tu in file.SelectNodes(".//x:trans-unit[not(@translate='no')]", ns))
                {
                    string id = tu.GetAttribute("id");
                    XmlNodeList mrks = tu.SelectNodes("x:seg-source//x:mrk[@mtype='seg']", ns);
                    if (mrks.Count == 0)
                    {
                        yield return new Segment { TuId = id, Mid = "", Source = (XmlElement)tu.SelectSingleNode("x:source", ns),
                            Target = (XmlElement)tu.SelectSingleNode("x:target", ns) };
                        continue;
                    }
                    foreach (XmlElement mrk in mrks)
                    {
                        string mid = mrk.GetAttribute("mid");
                        yield return new Segment { TuId = id, Mid = mid, Source = mrk,
                            Target = (XmlElement)tu.SelectSingleNode("x:target//x:mrk[@mtype='seg' and @mid=" + literal(mid) + "]", ns),
                            Defs = (XmlElement)tu.SelectSingleNode("sdl:seg-defs/sdl:seg[@id=" + literal(mid) + "]", ns) };
                    }
                }
            }
        }

        private static XliffStateRentaZoStateMapping importMapping(SDLXLIFFConfig config, string conf, string origin)
        {
            if (conf.Length == 0)
                return null;
            return XliffStateRentaZoStateMapping.Find(config.xliffMemoQSDLStateMapping, conf, origin);
        }

        /// <summary>
        /// Text stays text; g and mrk elements (and any element with content) become an opening and a closing tag around their
        /// content, other elements (x, ph ...) one empty tag; the tags keep the element's attributes.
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
                bool paired = element.HasChildNodes || element.LocalName == "g" || element.LocalName == "mrk";
                text.AppendITag(tag(paired ? SectionTag.Types.Open : SectionTag.Types.Empty, element));
                if (!paired)
                    continue;
                appendNodes(text, element, tagNames);
                text.AppendITag(new SectionTag(SectionTag.Types.Close, element.LocalName));
            }
        }

        private static SectionTag tag(SectionTag.Types type, XmlElement element)
        {
            var tag = new SectionTag(type, element.LocalName);
            foreach (XmlAttribute a in element.Attributes)
            {
                if (a.Prefix != "xmlns" && a.Name != "xmlns")
                    tag.Attributes.Add(new SectionAttribute(a.Name, a.Value));
            }
            return tag;
        }

        private static void writeSectionText(XmlElement into, SectionText text)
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
                    if (open.Count > 0 && current.LocalName == t.Name)
                        current = open.Pop();
                    continue;
                }
                XmlElement e = doc.CreateElement(t.Name, XliffNs);
                foreach (SectionAttribute a in t.Attributes)
                {
                    if (a.Name.StartsWith("sdl:"))
                        e.SetAttribute(a.Name.Substring(4), SdlNs, a.Value);
                    else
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
