/*
 * Turns the inline tags of a segment into HTML for a document preview. The constructor loads, from
 * the preview folder, a binary table that maps tag keys to HTML, together with the list of
 * corrected resource paths. GetHtmlReplacementForTag tries that table first, then the built-in
 * handling of a few mq: and tw: tag names, renders the tag itself only when no table was loaded,
 * and finally passes the result through the path corrector. Raw HTML mode, taken from the tag
 * definition, decides whether tags come out as live markup or as escaped visible text inside
 * styled spans. The static save step keeps one entry per tag key and also writes an XML copy
 * beside the table.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.IO.Abstractions;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.WebTools;
using System;
using System.Xml;
using Bridarix.Utils.Utils;
using System.Globalization;

namespace RentaZo.CoreStructures
{
    public class MemoQITagReplacementHelper
    {
        private const string fileName = "ITagPreviewInfo.dat";
        public const string StructTagInsideSVG = "<tspan>";

        /// <summary>
        /// Never null: with no corrections file it holds no pairs, and ReplaceEntries then returns
        /// its input unchanged.
        /// </summary>
        private CorrectedResourcePathInformationProvider linkCorrector;
        readonly DocumentPreviewDataProvider dataProvider;
        readonly bool rawHTMLmode;
        /// <summary>
        /// Null when the folder path is empty, the file is missing or reading fails; an empty
        /// table, unlike null, still turns off the fallback rendering in GetHtmlReplacementForTag.
        /// </summary>
        private readonly List<ITagPreviewInfo> iTagPreviewInfos;

        public MemoQITagReplacementHelper(DocumentPreviewDataProvider dataProvider)
        {
            this.dataProvider = dataProvider;
            // False when the provider has no tag definition.
            rawHTMLmode = dataProvider.TagDefinition != null && dataProvider.TagDefinition.RawHTMLMode;
            iTagPreviewInfos = LoadITagConversionTable(dataProvider.PreviewFolderPath);
            linkCorrector = CorrectedResourcePathInformationProvider.ReadCorrectedResourcePathInfo(dataProvider.PreviewFolderPath);
        }

        public string GetHtmlReplacementForTag(InlineTag inlineTag)
        {
            string tagHtmlValue = null;
            //For Other filters there can be extra replacement methods.
            if (iTagPreviewInfos != null)
                tagHtmlValue = getFilterSpecificHtmlReplacement(inlineTag);
            if (string.IsNullOrEmpty(tagHtmlValue))
            {
                tagHtmlValue = getSimpleReplacement(inlineTag);
                // With a loaded table, a tag that has no entry and no built-in handling yields an
                // empty string, so it shows as nothing in the preview.
                if (iTagPreviewInfos == null && string.IsNullOrEmpty(tagHtmlValue))
                {
                    tagHtmlValue = renderITagReplacement(inlineTag);
                }
            }

            return linkCorrector.ReplaceEntries(tagHtmlValue);
        }

        /// <summary>
        /// Returns true if in the preview stash exists and the value of the
        /// struture tag is "<tspan>"
        /// </summary>
        public bool IsStructTagInsideSvg(int structuralLabel)
        {
            if (iTagPreviewInfos != null)
            {
                foreach (var info in iTagPreviewInfos)
                {
                    // The key for label 5 is "<{5} >", the same text GetPreviewKeyForInlineTag
                    // builds for an opening tag named "{5}" with no attributes; only the first
                    // entry with that key is checked.
                    if (info.TagKeyValue == string.Format("<{{{0}}} >", structuralLabel))
                    {
                        return info.HtmlValue == StructTagInsideSVG;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The file holds a compact count followed by that many pairs of key and HTML strings. Any
        /// read error returns null, so a damaged file counts as a missing one.
        /// </summary>
        public static List<ITagPreviewInfo> LoadITagConversionTable(string previewFolderPath)
        {
            if (string.IsNullOrEmpty(previewFolderPath))
                return null;
            var fileFullPath = Path.Combine(previewFolderPath, fileName);
            if (!BridarixUtilsFileSystem.Default.File.Exists(fileFullPath))
                return null;
            try
            {
                var result = new List<ITagPreviewInfo>();
                using (var s = BridarixUtilsFileSystem.Default.File.OpenRead(fileFullPath))
                {
                    var buf = new ByteBufferWithStream(s, ByteBufferWithStream.Mode.Read);
                    var fileCount = buf.ReadCompactNumber();
                    for (var i = 0; i < fileCount; i++)
                    {
                        result.Add(new ITagPreviewInfo(buf));
                    }
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        private string getSimpleReplacement(InlineTag inlineTag)
        {
            var name = inlineTag.Name;
            var attributeList = new List<AttrValPair>(inlineTag.Attributes);

            var tmp = new StringBuilder();
            if (name == "mq:ch" && attributeList.Count > 0)
            {
                var attrEntity = inlineTag.GetAttr("val");
                var value = attrEntity == null ? null : attrEntity.ValueString;
                // For val "nbsp" this branch yields <span class="entityReference">&nbsp;</span>
                // outside raw mode and &nbsp; in raw mode.
                if (value == null || value == "")
                {
                    return string.Empty;
                }

                //ignore for any whitespaces
                if (CharType.IsWhiteSpace(value[0]))
                {
                    return value;
                }

                // percent-encoded values are decoded
                if (!rawHTMLmode && value[0] == '%')
                {
                    return HTMLEncodingHelper.EscapeHtml(Uri.UnescapeDataString(value));
                }
                if (rawHTMLmode)
                {
                    value = "&" + value;
                }
                else
                {
                    tmp.Append("<span class=\"entityReference\">&");
                }
                tmp.Append(value + ";");
            }
            // this is a processing instruction
            else if (name == "mq:pi")
            {
                var cmt = inlineTag.GetAttr("instruction").ValueString;
                if (rawHTMLmode)
                {
                    return "<" + cmt + ">";
                }
                else
                {
                    return HTMLEncodingHelper.EscapeHtml("<" + cmt + ">");
                }
            }
            // if definition is found
            else if (name == "tw:it")
            {
                var definitionValue = "";
                foreach (var entity in inlineTag.Attributes)
                {
                    if (entity.Name == "dt")
                    {
                        definitionValue = entity.ValueString;
                        break;
                    }
                }
                // For a closing tag whose dt is "b" this yields the text </b> in bold green;
                // outside raw mode the span is closed by the shared step at the end.
                tmp.Append("<span style='font-weight: bold; color: green;'>");
                tmp.Append("&lt;");
                if (inlineTag.TagType == InlineTagTypes.Close)
                {
                    tmp.Append("/");
                }
                tmp.Append(definitionValue);
                if (inlineTag.TagType == InlineTagTypes.Empty)
                {
                    tmp.Append("/");
                }
                tmp.Append("&gt;");
                if (rawHTMLmode)
                {
                    tmp.Append("</span>");
                }
            }
            else if (name == "mq:rxt" || name == "mq:rxt-req")
            {
                // The first val attribute is returned escaped; with none, nothing is appended and
                // the result is empty.
                foreach (var entity in inlineTag.Attributes)
                {
                    if (entity.Name == "val")
                    {
                        return HTMLEncodingHelper.EscapeHtml(entity.ValueString);
                    }
                }
            }
            else if (name == "mq:nt" && attributeList.Count > 0)
            {
                // the span is only added outside raw HTML mode
                if (!rawHTMLmode)
                {
                    tmp.Append("<span class=\"nontrans\">");
                }
                // Only the first attribute's value is shown, whatever its name.
                var s = HTMLEncodingHelper.EscapeHtml(attributeList[0].ValueString);
                tmp.Append(s);
            }
            // The closing span pairs with whichever opening span a branch appended. The tw:it
            // branch opens its span in both modes and closes it itself in raw HTML mode.
            if (tmp.Length > 0 && !rawHTMLmode)
            {
                tmp.Append("</span>");
            }
            return tmp.ToString();
        }

        /// <summary>
        /// The first entry whose key equals the tag's key wins; a null HTML value becomes empty,
        /// which sends the caller on to the built-in replacements.
        /// </summary>
        private string getFilterSpecificHtmlReplacement(InlineTag inlineTag)
        {
            foreach (var itpi in iTagPreviewInfos)
            {
                if (itpi.Compare(inlineTag))
                {
                    return itpi.HtmlValue == null ? string.Empty : itpi.HtmlValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the tag from its name and attributes: an opening a tag with href x gives
        /// &lt;span class="inline"&gt;&amp;lt;a href="x"&amp;gt;&lt;/span&gt; outside raw mode and
        /// &lt;a href="x"&gt; in raw mode.
        /// </summary>
        private string renderITagReplacement(InlineTag inlineTag)
        {
            var attributeList = new List<AttrValPair>(inlineTag.Attributes);

            var tmp = new StringBuilder();
            if (rawHTMLmode)
            {
                tmp.Append('<');
            }
            else
            {
                tmp.Append("<span class=\"inline\">&lt;");
            }

            if (inlineTag.TagType == InlineTagTypes.Close)
            {
                tmp.Append("/");
            }
            tmp.Append(inlineTag.Name);
            foreach (var attr in attributeList)
            {
                // These two handlers are dropped, in any letter case, only in raw mode, where the
                // tag is emitted as real markup.
                if (rawHTMLmode && (attr.Name.ToLower(CultureInfo.InvariantCulture) == "onmouseover" || attr.Name.ToLower(CultureInfo.InvariantCulture) == "onmouseout"))
                {
                    continue;
                }

                tmp.Append(' ');
                tmp.Append(attr.Name);
                // An attribute that is not translatable and has a null value is written as a bare
                // name; a translatable one always gets quotes, even when its row yields no text.
                if (attr.IsSeparateRowTranslatable || attr.ValueString != null)
                {
                    tmp.Append("=\"");
                }

                var value = string.Empty;
                if (attr.IsSeparateRowTranslatable)
                {
                    //str attribute
                    value = getTranslatableAttrValue(dataProvider, attr);
                }
                else
                {
                    value = attr.ValueString;
                }
                if (value != null)
                {
                    tmp.Append(HTMLEncodingHelper.EscapeHtml(value));
                }

                if (attr.IsSeparateRowTranslatable || attr.ValueString != null)
                {
                    tmp.Append('"');
                }

            }
            if (inlineTag.TagType == InlineTagTypes.Empty)
            {
                tmp.Append(" /");
            }
            if (rawHTMLmode)
            {
                tmp.Append('>');
            }
            else
            {
                tmp.Append("&gt;");
            }

            if (!rawHTMLmode)
            {
                tmp.Append("</span>");
            }
            return tmp.ToString();
        }

        /// <summary>
        /// Looks up the row that holds the attribute's translation; the target text is used when
        /// its final view has content, otherwise the source, and a missing row gives null.
        /// </summary>
        private static string getTranslatableAttrValue(DocumentPreviewDataProvider dataProvider, AttrValPair attribute)
        {
            var trRow = dataProvider.GetRowForPreview(attribute.ValueRowGuid);
            if (trRow == null)
            {
                return null;
            }

            string result;
            if (trRow.Target.FinalView.IsEmpty)
            {
                result = getSimpleTextForSegment(trRow.Source);
            }
            else
            {
                result = getSimpleTextForSegment(trRow.Target);
            }
            return result;
        }

        /// <summary>
        /// Plain characters are copied, and mq:ch, mq:rxt and mq:rxt-req tags contribute their val
        /// text unescaped, since the caller escapes the whole result; all other markers are
        /// dropped.
        /// </summary>
        private static string getSimpleTextForSegment(Segment source)
        {
            var sb = new StringBuilder();
            for (CharIndex i = CharIndex.Zero; i < source.Text.Length; ++i)
            {
                var c = source.Text[i];
                if (!c.IsMarker)
                {
                    sb.Append(c.CharValue);
                }
                else if (c.IsInlineTag)
                {
                    var inlineTag = source.GetInlineTagAtPos(i);
                    var name = inlineTag.Name;
                    if (name == "mq:ch" || name == "mq:rxt-req" || name == "mq:rxt")
                    {
                        foreach (AttrValPair attrval in inlineTag.Attributes)
                        {
                            if (attrval.Name == "val")
                            {
                                sb.Append(attrval.ValueString);
                                break;
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Deduplicates by key, then writes the binary table read by LoadITagConversionTable and an
        /// XML copy with the same name and an .xml extension. If either write fails, the binary
        /// file is deleted, errors from that deletion are ignored and the original exception is
        /// rethrown, so a later load finds no table instead of a partial one.
        /// </summary>
        public static void SaveITagConversationTable(string previewFolderPath, List<ITagPreviewInfo> iTagPreviewInfos)
        {
            iTagPreviewInfos = normalizeItagPreviewInfos(iTagPreviewInfos);
            var fileFullPath = Path.Combine(previewFolderPath, fileName);
            try
            {
                using (var s = BridarixUtilsFileSystem.Default.File.Create(fileFullPath))
                {
                    var buf = new ByteBufferWithStream(s);
                    buf.WriteCompactNumber(iTagPreviewInfos.Count);
                    foreach (var itpi in iTagPreviewInfos)
                    {
                        itpi.CompactSave(buf);
                    }
                }

                //write some xml preview of the data for debugging purposes.
                var xmlPath = Path.ChangeExtension(fileFullPath, "xml");
                using (var s = BridarixUtilsFileSystem.Default.File.Create(xmlPath))
                {
                    using (var w = new XmlTextWriter(s, Encoding.UTF8))
                    {
                        w.Formatting = Formatting.Indented;
                        w.Indentation = 2;
                        w.WriteStartElement("itpis");
                        w.WriteAttributeString("count", iTagPreviewInfos.Count.ToString());
                        foreach (var itpi in iTagPreviewInfos)
                        {
                            itpi.XmlSave(w);
                        }
                        w.WriteFullEndElement();
                    }
                }
            }
            catch
            {
                try
                {
                    BridarixUtilsFileSystem.Default.File.Delete(fileFullPath);
                }
                catch { }
                throw;
            }
        }

        /// <summary>
        /// Keeps one entry per tag key, and the shortest non-blank HTML wins: a null value is
        /// replaced by any later one, and a blank one by a later non-blank one. For "&lt;b&gt;",
        /// "", "&lt;strong&gt;" under one key, "&lt;b&gt;" stays; for null, " ", "&lt;i&gt;" the
        /// result is "&lt;i&gt;".
        /// </summary>
        private static List<ITagPreviewInfo> normalizeItagPreviewInfos(List<ITagPreviewInfo> itagprevinfos)
        {
            var infosByKeys = new Dictionary<string, ITagPreviewInfo>();
            foreach (var itagprevinfo in itagprevinfos)
            {
                if (infosByKeys.ContainsKey(itagprevinfo.TagKeyValue))
                {
                    if (infosByKeys[itagprevinfo.TagKeyValue].HtmlValue == null ||
                        (!string.IsNullOrWhiteSpace(itagprevinfo.HtmlValue) &&
                            (string.IsNullOrWhiteSpace(infosByKeys[itagprevinfo.TagKeyValue].HtmlValue) ||
                            infosByKeys[itagprevinfo.TagKeyValue].HtmlValue.Length > itagprevinfo.HtmlValue.Length)))
                    {
                        infosByKeys[itagprevinfo.TagKeyValue] = itagprevinfo;
                    }
                }
                else
                {
                    infosByKeys.Add(itagprevinfo.TagKeyValue, itagprevinfo);
                }
            }
            return infosByKeys.Values.ToList();
        }

        public static List<string> PreviewResourceContainerHtmlTags
        {
            get
            {
                // A new list is built on each get, so callers may change it; each name has a case
                // in GetPreviewResourceAttributeForHtmlTag.
                return new List<string>() { "link", "img", "script", "body", "iframe" };
            }
        }

        public static string GetPreviewResourceAttributeForHtmlTag(string tagname)
        {
            // Compared case-insensitively, so "IMG" gives "src"; any other name throws.
            switch (tagname.ToLower(System.Globalization.CultureInfo.InvariantCulture))
            {
                case "link":
                    return "href";
                case "img":
                case "script":
                case "iframe":
                    return "src";
                case "body":
                    return "background";
                default:
                    throw new Exception("This tag is not defined as a preview resource holder tag.");
            }
        }

    }
}
