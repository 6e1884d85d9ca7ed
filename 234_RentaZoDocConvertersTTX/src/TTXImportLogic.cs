using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.TTX
{
    /// <summary>
    /// Reads a TTX file for TTXConverter2, the counterpart of TTXExportLogic: each Tu of the body becomes a section (the
    /// first Tuv its source, the second its target; inline ut/df markup and placeholders become tw:it tags that keep the
    /// markup in "val"), and, with ImportUnsegmentedContent, each run of text outside Tu and tags becomes a section too.
    /// The skeleton (doc.ttx) is the file with "&lt;Tu mqid="n"&gt;" and "#￼n￼#" in place of each Tu's start tag and target
    /// content and "#X￼n￼X#" in place of each raw run; units.txt maps each unit to its section, langs.txt holds the
    /// file's source and target language.
    /// </summary>
    internal class TTXImportLogic : TTXLogicBase, IDisposable
    {
        private static readonly Regex reTu = new Regex(@"<Tu\b([^>]*)>(.*?)</Tu>", RegexOptions.Singleline);
        private static readonly Regex reTuv = new Regex(@"(<Tuv\b[^>]*>)(.*?)</Tuv>", RegexOptions.Singleline);
        private static readonly Regex reInline = new Regex(@"<ut\b[^>]*?(/>|>.*?</ut>)|</?df\b[^>]*>|<ph\b[^>]*>|<[^>]+>", RegexOptions.Singleline);

        private readonly ParagraphBasedImportOptions pbio;
        private readonly TTXConverterConfig config;
        private readonly IFileSystem fileSystem = DocConverterFileSystem.Default;
        private readonly List<TranslatableSection> sections = new List<TranslatableSection>();
        private readonly List<string> units = new List<string>();
        private readonly StringBuilder skeleton = new StringBuilder();
        private Encoding encoding;
        private string srcLang = "", trgLang = "";

        public TTXImportLogic(ParagraphBasedImportOptions pbio, TTXConverterConfig config)
        {
            this.pbio = pbio;
            this.config = config ?? new TTXConverterConfig();
        }

        public void ParseInput()
        {
            encoding = getEncoding(pbio.FilePath);
            string text;
            using (var sr = new StreamReader(fileSystem.File.OpenRead(pbio.FilePath), encoding))
                text = sr.ReadToEnd();
            if (text.IndexOf("<TRADOStag", StringComparison.Ordinal) < 0)
                throw new FormatException("The file is not a TTX document: it has no TRADOStag element.");
            Match us = Regex.Match(text, @"<UserSettings\b[^>]*>");
            srcLang = attribute(us.Value, "SourceLanguage");
            trgLang = attribute(us.Value, "TargetLanguage");
            if (trgLang.Length == 0 && pbio.TargetLangCodes != null && pbio.TargetLangCodes.Length > 0)
                trgLang = new TTXLanguageCodes().GetTradosCode(pbio.TargetLangCodes[0]) ?? "";
            int raw = text.IndexOf("<Raw>", StringComparison.Ordinal);
            int pos = raw < 0 ? text.Length : raw + 5;
            skeleton.Append(text, 0, pos);
            foreach (Match tu in reTu.Matches(text, pos))
            {
                appendRaw(text.Substring(pos, tu.Index - pos));
                appendTu(tu);
                pos = tu.Index + tu.Length;
            }
            appendRaw(text.Substring(pos));
        }

        public void PostProcess()
        {
            fileSystem.Directory.CreateDirectory(pbio.SkeletonStorageDir);
            using (var sw = new StreamWriter(fileSystem.File.Create(Path.Combine(pbio.SkeletonStorageDir, sklFileName)), encoding))
                sw.Write(skeleton.ToString());
            using (var sw = new StreamWriter(fileSystem.File.Create(Path.Combine(pbio.SkeletonStorageDir, sklUnitsFileName))))
                units.ForEach(sw.WriteLine);
            using (var sw = new StreamWriter(fileSystem.File.Create(Path.Combine(pbio.SkeletonStorageDir, sklLangsFileName))))
            {
                sw.WriteLine(srcLang + ";");
                sw.WriteLine(trgLang + ";");
            }
        }

        public ParagraphBasedImportResult GetResult(TTXConverterConfig cfg)
        {
            return new ParagraphBasedImportResult
            {
                Sections = sections,
                ConfigAfterImport = cfg,
                TagDefinition = new TagDefinition(new List<TagDefinitionElement> { new TagDefinitionElement("tw:it", TagDefinitionElement.RequiredType.Normal,
                    new List<TagDefinitionAttribute>()) }, config.SupportsBasicFormating, config.SupportsSuperSubScript, config.SupportsXmlCommands)
            };
        }

        public void Dispose()
        {
        }

        private void appendTu(Match tu)
        {
            MatchCollection tuvs = reTuv.Matches(tu.Groups[2].Value);
            if (tuvs.Count == 0)
            {
                skeleton.Append(tu.Value);
                return;
            }
            int unit = units.Count;
            string attrs = tu.Groups[1].Value;
            string origin = attribute(attrs, "Origin");
            int matchRate;
            int.TryParse(attribute(attrs, "MatchPercent"), out matchRate);
            SectionText target = tuvs.Count > 1 ? toSectionText(tuvs[1].Groups[2].Value) : null;
            var section = new TranslatableSection(toSectionText(tuvs[0].Groups[2].Value), target,
                SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit, SectionSplitJoinMode.NothingAllowed);
            // The meta closes the section's one segment (its end points), so the controller makes it a row.
            SectionMeta meta = section.CreateNewMeta(false, section.Source.Length, section.Target?.Length ?? 0);
            if (target != null && target.Length > 0)
                meta.TranslationState = origin == "manual" || origin == "xtranslate" ? TranslationStates.ManuallyConfirmed : TranslationStates.PreTranslated;
            if (origin == "xtranslate")
                meta.Locked = true;
            if (matchRate > 0)
                meta.InsertedMatch = new InsertedMatch(InsertedMatch.MatchTypeFuzzy, null, null, null, matchRate, 0, false, false);
            meta.PartLabels.Add(sections.Count + 1);
            units.Add(unit + ":" + sections.Count + ":tu");
            sections.Add(section);

            string content = tu.Groups[2].Value;
            skeleton.Append("<Tu mqid=\"" + unit + "\">");
            if (tuvs.Count > 1)
            {
                skeleton.Append(content, 0, tuvs[1].Groups[2].Index);
                skeleton.Append("#\uFFFC" + unit + "\uFFFC#");
                skeleton.Append(content.Substring(tuvs[1].Groups[2].Index + tuvs[1].Groups[2].Length));
            }
            else
            {
                int end = tuvs[0].Index + tuvs[0].Length;
                skeleton.Append(content, 0, end);
                skeleton.Append("<Tuv Lang=\"" + trgLang + "\">#\uFFFC" + unit + "\uFFFC#</Tuv>");
                skeleton.Append(content.Substring(end));
            }
            skeleton.Append("</Tu>");
        }

        // Text outside Tu: kept in the skeleton, or (ImportUnsegmentedContent) each run of text between tags (a ut element,
        // markup and all, one tag) that holds more than whitespace becomes a section without target.
        private void appendRaw(string raw)
        {
            if (!config.ImportUnsegmentedContent)
            {
                skeleton.Append(raw);
                return;
            }
            int pos = 0;
            foreach (Match tag in Regex.Matches(raw + "<>", @"<ut\b[^>]*?(/>|>.*?</ut>)|<[^>]*>", RegexOptions.Singleline))
            {
                string run = raw.Substring(pos, Math.Min(tag.Index, raw.Length) - pos);
                if (run.Trim().Length > 0)
                {
                    int unit = units.Count;
                    var section = new TranslatableSection(toSectionText(run), null);
                    section.CreateNewMeta(false, section.Source.Length, 0).PartLabels.Add(sections.Count + 1);
                    units.Add(unit + ":" + sections.Count + ":raw");
                    sections.Add(section);
                    skeleton.Append("#X\uFFFC" + unit + "\uFFFCX#");
                }
                else
                    skeleton.Append(run);
                if (tag.Index < raw.Length)
                    skeleton.Append(tag.Value);
                pos = Math.Min(tag.Index + tag.Length, raw.Length);
            }
        }

        private static SectionText toSectionText(string markup)
        {
            var text = new SectionText();
            int pos = 0;
            foreach (Match m in reInline.Matches(markup))
            {
                text.AppendString(unescape(markup.Substring(pos, m.Index - pos)));
                SectionTag.Types type = m.Value.StartsWith("</") ? SectionTag.Types.Close
                    : m.Value.StartsWith("<df") ? SectionTag.Types.Open : SectionTag.Types.Empty;
                var tag = new SectionTag(type, "tw:it");
                tag.Attributes.Add(new SectionAttribute("val", m.Value));
                text.AppendITag(tag);
                pos = m.Index + m.Length;
            }
            text.AppendString(unescape(markup.Substring(pos)));
            return text;
        }

        private static string unescape(string s)
        {
            s = s.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'");
            s = Regex.Replace(s, "&#(x[0-9a-fA-F]+|[0-9]+);", m => char.ConvertFromUtf32(m.Groups[1].Value[0] == 'x' ? Convert.ToInt32(m.Groups[1].Value.Substring(1), 16) : int.Parse(m.Groups[1].Value)));
            return s.Replace("&amp;", "&");
        }

        private static string attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, @"\b" + name + @"=""([^""]*)""");
            return m.Success ? m.Groups[1].Value : "";
        }
    }
}
