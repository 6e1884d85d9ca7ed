using System.Collections.Generic;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// What import keeps of one trans-unit for export (a tuinfo element of the tuinfolist): its trans-unit level comment id,
    /// the origin attribute of each segment, each segment's base formats, and hashes of the imported target with its
    /// comments and of the metadata, by which export tells whether the unit changed.
    /// </summary>
    public class TransUnitInfo
    {
        public string TULvlCmtId { get; private set; }
        public Dictionary<string, string> OriginAttributeList { get; } = new Dictionary<string, string>();
        public int? TargetAndCommentHash { get; private set; }
        public int? MetaHash { get; private set; }
        private readonly Dictionary<string, SegmentFormats> formats = new Dictionary<string, SegmentFormats>();

        public TransUnitInfo()
        {
        }

        public TransUnitInfo(string transUnitElement, string tuLvlCmtId)
        {
            TULvlCmtId = tuLvlCmtId;
        }

        /// <summary>
        /// Reads a tuinfo element (the reader on it or on one of its attributes) up to its end.
        /// </summary>
        public TransUnitInfo(XmlTextReader reader)
        {
            reader.MoveToElement();
            TULvlCmtId = reader.GetAttribute("tulvlcmtid");
            TargetAndCommentHash = hash(reader.GetAttribute("tchash"));
            MetaHash = hash(reader.GetAttribute("metahash"));
            if (reader.IsEmptyElement)
                return;
            SegmentFormats current = null;
            bool source = true;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "tuinfo"))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.LocalName == "origin")
                    OriginAttributeList[reader.GetAttribute("mid")] = reader.GetAttribute("value");
                else if (reader.LocalName == "segformat")
                {
                    string id = reader.GetAttribute("id");
                    source = reader.GetAttribute("side") == "source";
                    if (!formats.TryGetValue(id, out current))
                        formats.Add(id, current = new SegmentFormats(id, null, null));
                }
                else if (reader.LocalName == "format" && current != null)
                {
                    if (source)
                        current.SourceFormat = new FontFormat(reader);
                    else
                        current.TargetFormat = new FontFormat(reader);
                }
            }
        }

        private static int? hash(string value)
        {
            int h;
            return int.TryParse(value, out h) ? h : (int?)null;
        }

        public void RemoveTULvlCmtId()
        {
            TULvlCmtId = null;
        }

        public void SetOriginAttributeList(List<SDLXLIFFSegment> segments)
        {
            foreach (SDLXLIFFSegment seg in segments)
            {
                if (!string.IsNullOrEmpty(seg.MetaData.Origin))
                    OriginAttributeList[seg.ID] = seg.MetaData.Origin;
            }
        }

        /// <summary>
        /// Keeps the segments' base formats and, from the imported sections, the hashes (the target hash only where a
        /// target was given).
        /// </summary>
        public void SetFormatListAndHashValues(Dictionary<string, SegmentFormats> formatList, List<SectionMeta> metaList, SectionText target)
        {
            foreach (var kv in formatList)
                formats[kv.Key] = kv.Value;
            if (target != null)
                TargetAndCommentHash = GetTargetAndCommentHash(target, metaList);
            MetaHash = GetMetaHash(metaList);
        }

        /// <summary>
        /// The base format of a segment's source or target; null when none was kept.
        /// </summary>
        public FontFormat GetFormatForSegment(string mid, bool isSource)
        {
            SegmentFormats f;
            if (!formats.TryGetValue(mid, out f))
                return null;
            return isSource ? f.SourceFormat : f.TargetFormat;
        }

        public static int GetTargetAndCommentHash(SectionText target, List<SectionMeta> metaList)
        {
            var sb = new StringBuilder();
            foreach (SectionChar c in target.Chars)
            {
                if (c.Char.HasValue)
                    sb.Append(c.Char.Value);
                else if (c.IsStructuralTag)
                    sb.Append("\u0001");
                else if (c.ITag != null)
                    sb.Append('<').Append(c.ITag.TagType).Append(c.ITag.Name).Append('>');
            }
            foreach (SectionMeta meta in metaList)
            {
                foreach (CommentEntry cmt in meta.AllComments)
                    sb.Append('\u0002').Append(cmt.Text).Append('\u0003').Append(cmt.CreatorUser).Append(cmt.Category).Append(cmt.IsDeleted);
            }
            return stableHash(sb.ToString());
        }

        public static int GetMetaHash(List<SectionMeta> metaList)
        {
            var sb = new StringBuilder();
            foreach (SectionMeta meta in metaList)
                sb.Append(meta.LockedSet && meta.Locked).Append(meta.TranslationStateSet ? meta.TranslationState : -1).Append(';');
            return stableHash(sb.ToString());
        }

        // The hashes are stored in the skeleton and compared in a later run: FNV-1a, the same on every runtime.
        private static int stableHash(string s)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in s)
                    h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void WriteInfoIntoXml(XmlTextWriter writer, string id, int fileTagIndex)
        {
            writer.WriteStartElement("tuinfo");
            writer.WriteAttributeString("id", id);
            writer.WriteAttributeString("fileindex", fileTagIndex.ToString());
            if (!string.IsNullOrEmpty(TULvlCmtId))
                writer.WriteAttributeString("tulvlcmtid", TULvlCmtId);
            if (TargetAndCommentHash.HasValue)
                writer.WriteAttributeString("tchash", TargetAndCommentHash.Value.ToString());
            if (MetaHash.HasValue)
                writer.WriteAttributeString("metahash", MetaHash.Value.ToString());
            foreach (var kv in OriginAttributeList)
            {
                writer.WriteStartElement("origin");
                writer.WriteAttributeString("mid", kv.Key);
                writer.WriteAttributeString("value", kv.Value);
                writer.WriteEndElement();
            }
            foreach (SegmentFormats f in formats.Values)
            {
                writeFormat(writer, f.ID, "source", f.SourceFormat);
                writeFormat(writer, f.ID, "target", f.TargetFormat);
            }
            writer.WriteEndElement();
        }

        private static void writeFormat(XmlTextWriter writer, string id, string side, FontFormat format)
        {
            if (format == null)
                return;
            writer.WriteStartElement("segformat");
            writer.WriteAttributeString("id", id);
            writer.WriteAttributeString("side", side);
            format.WriteFormatAsSingleElement(writer);
            writer.WriteEndElement();
        }
    }
}
