// Written from its caller (MXLIFFConverter.ExportDocument) and the skeleton MXLIFFImporter writes; no part held it. Each
// trans-unit of the skeleton gave one section, in document order, and its target holds one mmq-label per part (structural
// join mode: the parts of a {j}-joined unit, the join signs between them); the export puts the section's target there as
// the exchange format's escaped text, the reverse of MXLIFFTransUnitImporter's parsing.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MXLIFF
{
    public static class MXLIFFExporter
    {
        private const string MemsourceNamespace = "http://www.memsource.com/mxlf/2.0";

        /// <summary>
        /// Writes the skeleton (the reader stands on its first node) with every label replaced by its translation. The
        /// lock flag is written at export when the configuration locks at export, the row's match rate when it writes
        /// this program's match rate.
        /// </summary>
        public static void ExportDocument(XmlTextReader xmlIn, XmlTextWriter xmlOut, List<TranslatableSection> sections, MXLIFFConfiguration config)
        {
            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            doc.Load(xmlIn);
            int index = 0;
            foreach (XmlElement unit in doc.GetElementsByTagName("trans-unit").OfType<XmlElement>().ToList())
            {
                XmlElement target = unit.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "target");
                List<XmlElement> labels = target?.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "mmq-label").ToList();
                if (labels == null || labels.Count == 0)
                {
                    continue;
                }
                TranslatableSection section = index < sections.Count ? sections[index] : null;
                index++;
                List<string> parts = section?.Target == null ? new List<string>() : SplitTarget(section.Target, labels.Count == 1);
                for (int i = 0; i < labels.Count; i++)
                {
                    string text = i < parts.Count ? parts[i] : "";
                    // More parts than labels (rows joined across a structural tag): the rest go to the last label.
                    if (i == labels.Count - 1 && parts.Count > labels.Count)
                    {
                        text = string.Join("{j}", parts.Skip(i));
                    }
                    target.ReplaceChild(doc.CreateTextNode(text), labels[i]);
                }
                if (section != null && section.MetaList.Count > 0)
                {
                    WriteUnitAttributes(unit, section.MetaList[0], config);
                }
            }
            doc.Save(xmlOut);
        }

        private static void WriteUnitAttributes(XmlElement unit, SectionMeta meta, MXLIFFConfiguration config)
        {
            if (unit.GetNamespaceOfPrefix("m") != MemsourceNamespace)
            {
                return;
            }
            if ((config.LockedSegments == MarkSegmentsAsLockedOptions.LockAtImportAndExport || config.LockedSegments == MarkSegmentsAsLockedOptions.DoNotLockAtImportLockAtExport)
                && meta.LockedSet)
            {
                SetAttribute(unit, "locked", meta.Locked ? "true" : "false");
            }
            if (config.ExportMatchRateOption == WriteRentaZoMatchRate.WriteMyMatchRate && meta.InsertedMatchSet && meta.InsertedMatch != null)
            {
                SetAttribute(unit, "score", (meta.InsertedMatch.MatchRate / 100.0).ToString("0.0##", CultureInfo.InvariantCulture));
            }
        }

        private static void SetAttribute(XmlElement unit, string name, string value)
        {
            XmlAttribute attribute = unit.GetAttributeNode(name, MemsourceNamespace);
            if (attribute == null)
            {
                attribute = unit.OwnerDocument.CreateAttribute("m", name, MemsourceNamespace);
                unit.Attributes.Append(attribute);
            }
            attribute.Value = value;
        }

        /// <summary>
        /// The target as escaped text, split at structural tags into the parts of the labels; with one label a structural
        /// tag is a join sign in the text.
        /// </summary>
        private static List<string> SplitTarget(SectionText target, bool oneLabel)
        {
            var parts = new List<string>();
            var sb = new StringBuilder();
            var run = new StringBuilder();
            string formatting = "";
            void closeRun()
            {
                sb.Append(EscapingHelper.Escape(run.ToString()));
                run.Clear();
                if (formatting != "")
                {
                    sb.Append("<" + formatting + "}");
                }
                formatting = "";
            }
            foreach (SectionChar c in target.Chars)
            {
                if (c.IsStructuralTag)
                {
                    closeRun();
                    if (oneLabel)
                    {
                        sb.Append("{j}");
                        continue;
                    }
                    parts.Add(sb.ToString());
                    sb.Clear();
                    continue;
                }
                string fmt = (c.FmtBold ? "b" : "") + (c.FmtItalic ? "i" : "") + (c.FmtUnderline ? "u" : "") + (c.FmtSuper ? "^" : "") + (c.FmtSub ? "_" : "");
                if (fmt != formatting)
                {
                    closeRun();
                    if (fmt != "")
                    {
                        sb.Append("{" + fmt + ">");
                    }
                    formatting = fmt;
                }
                if (c.Char.HasValue)
                {
                    run.Append(c.Char.Value);
                    continue;
                }
                SectionTag tag = c.ITag;
                if (tag == null)
                {
                    continue;
                }
                sb.Append(EscapingHelper.Escape(run.ToString()));
                run.Clear();
                string mid = tag.Attributes.FirstOrDefault(a => a.Name == "mid")?.Value;
                switch (tag.Name)
                {
                    case "mq:ch":
                        sb.Append(tag.Attributes.FirstOrDefault(a => a.Name == "val")?.Value);
                        break;
                    case "j":
                        sb.Append("{j}");
                        break;
                    case "mark" when tag.TagType == SectionTag.Types.Open:
                        sb.Append("{" + mid + ">");
                        break;
                    case "mark" when tag.TagType == SectionTag.Types.Close:
                        sb.Append("<" + mid + "}");
                        break;
                    case "mark":
                        sb.Append("{" + mid + "}");
                        break;
                }
            }
            closeRun();
            parts.Add(sb.ToString());
            return parts;
        }
    }
}
