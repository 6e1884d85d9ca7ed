/*
 * Turns the inline tags of a segment into HTML snippets for the preview. GetHtmlReplacementForTag
 * first tries fixed renderings for a few known tag names. Failing that, it uses a filter-specific
 * table loaded from the preview folder or, when no table was loaded, a generic text rendering of
 * the tag and its attributes. Every result then passes through a prefix inserter built from the
 * doc.repl file in the same folder. RawHTMLmode, read by every step, switches between emitting
 * real markup and showing escaped tags inside styled spans, and the static save helper writes the
 * table in the layout the constructor reads back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.WebTools;

namespace RentaZo.CoreStructures
{
    public class ITagPreviewInformationProvider
    {
        #region Preview-time HTML maker for characters and inline tags: static stuff
        /// <summary>
        /// Name of the binary tag table inside the preview folder; SaveITagConversationTable also
        /// writes an .xml copy beside it.
        /// </summary>
        public const string FileName = "ITagPreviewInfo.dat";

        /// <summary>
        /// Null when no table could be loaded, which makes GetHtmlReplacementForTag fall back to
        /// RenderITagReplacementString.
        /// </summary>
        private List<ITagPreviewInfo> itpis;
        /// <summary>
        /// True emits real HTML tags, false shows tags as escaped text in styled spans; it is
        /// public, so it can change after construction.
        /// </summary>
        public bool RawHTMLmode;
        private IPreviewDataProvider doc;
		private FastStringListPrefixInserter relativePathCorrector;

        public void SetPreviewDataProvider(IPreviewDataProvider document)
        {
            doc = document;
        }

        /// <summary>
        /// path may be null; then no tag table is loaded and the doc.repl file name is null too. A
        /// failed or null read of doc.repl only yields an empty folder list.
        /// </summary>
        public ITagPreviewInformationProvider(IPreviewDataProvider document, string path, bool isRawHTMLmode)
        {
            doc = document;
            itpis = LoadITagConversionTable(path);

			List<string> relativePathCorrectionFolders;
			string relativePathCorrectionFolderConfigFileName = path == null ? null : Path.Combine(path, @"doc.repl");
			try
			{
				relativePathCorrectionFolders = SerializationHelper.DeserializeXML<List<string>>(relativePathCorrectionFolderConfigFileName);
			}
			catch
			{
				relativePathCorrectionFolders = null;
			}

			if (relativePathCorrectionFolders == null)
			{
				relativePathCorrectionFolders = new List<string>();
			}

			relativePathCorrector = new FastStringListPrefixInserter(relativePathCorrectionFolderConfigFileName, relativePathCorrectionFolders);

			RawHTMLmode = isRawHTMLmode;
        }

        /// <summary>
        /// An empty simple replacement means the tag is not a special name, or is an mq:ch or
        /// mq:rxt without a value, so a fallback is tried. With a table loaded, a tag that matches
        /// no entry renders as an empty string rather than using the generic rendering.
        /// </summary>
        public string GetHtmlReplacementForTag(InlineTag it, Segment seg)
        {
            string s = GetSimpleReplacement(it);

            if (s == string.Empty)
            {
                if (itpis != null)
                {
                    //filter-specific preview HTML snippets are available
                    s = GetFilterSpecificHtmlReplacementForTag(it, seg);
                }
                else
                {
                    //just make something sensible up
                    s = RenderITagReplacementString(it);
                }
            }

			// Applied to every result, including fixed and table-supplied snippets.
			s = relativePathCorrector.ResolveRelativeFileNames(s);

            return s;
        }

        /// <summary>
        /// Example: an open tag a with href=x gives &lt;span class="inline"&gt;&amp;lt;a
        /// href="x"&amp;gt;&lt;/span&gt; in non-raw mode and &lt;a href="x"&gt; in raw mode.
        /// </summary>
        string RenderITagReplacementString(InlineTag it)
        {
            List<AttrValPair> attributeValues = new List<AttrValPair>(it.Attributes);
            StringBuilder result = new StringBuilder();

            if (RawHTMLmode)
                result.Append('<');
            else
                result.Append(@"<span class=""inline"">&lt;");

            if (it.TagType == InlineTagTypes.Close)
                result.Append("/");

            result.Append(it.Name);

            foreach (AttrValPair a in attributeValues)
            {
                // Raw mode leaves these two event attributes out of the emitted markup.
                if (RawHTMLmode && (a.Name.ToLower(CultureInfo.InvariantCulture) == "onmouseover" || a.Name.ToLower(CultureInfo.InvariantCulture) == "onmouseout"))
                    continue;

                result.Append(' ');
                result.Append(a.Name);
                // An attribute with no value and no separate row is written as a bare name.
                if (a.IsSeparateRowTranslatable || a.ValueString != null)
                    result.Append("=\"");

                string attrValueToRender = string.Empty;
                if (a.IsSeparateRowTranslatable)
                {
                    attrValueToRender = GetTranslatableAttrValue(doc, a);
                }
                else
                {
                    attrValueToRender = a.ValueString;
                }

                // The Contains check short-circuits first, so the lookup only ever sees the four
                // listed lowercase names and cannot throw; the resource attribute is URL-encoded
                // before the HTML escaping below.
                if (RawHTMLmode && PreviewResourceContainerHtmlTags.Contains(it.Name) && a.Name.ToLower(CultureInfo.InvariantCulture) == GetPreviewResourceAttributeForHtmlTag(it.Name))
                {
                    attrValueToRender = URLEncodingHelper.EncodeText(attrValueToRender);
                }

                if (attrValueToRender != null)
                    result.Append(HTMLEncodingHelper.EscapeHtml(attrValueToRender));

                if (a.IsSeparateRowTranslatable || a.ValueString != null)
                    result.Append('"');
            }

            // Empty tags get a self-closing slash, e.g. <br /> in raw mode.
            if (it.TagType == InlineTagTypes.Empty)
                result.Append(" /");

            if (RawHTMLmode)
                result.Append('>');
            else
                result.Append("&gt;");

            if (!RawHTMLmode)
                result.Append("</span>");

            return result.ToString();
        }

        #region code moved from a column

        /// <summary>
        /// Returns the fixed rendering for mq:ch, mq:pi, tw:it, mq:rxt and mq:nt, or an empty
        /// string for any other name, which tells the caller to fall back.
        /// </summary>
        string GetSimpleReplacement(InlineTag it)
        {
            string s = it.Name;


            List<AttrValPair> attributeValues = new List<AttrValPair>(it.Attributes);
            StringBuilder result = new StringBuilder();
            // mq:ch: a whitespace value is returned as is. A value starting with % is unescaped
            // and HTML-escaped in non-raw mode. Anything else becomes an entity reference: val amp
            // gives &amp; in raw mode, and the same inside an entityReference span otherwise.
            if (s == @"mq:ch" && attributeValues.Count > 0)
            {
                AttrValPair valAttr = it.GetAttr("val");
                string value = valAttr == null ? null : valAttr.ValueString;
                if (value == null || value == string.Empty)
                    return "";

                else if (CharType.IsWhiteSpace(value[0]))
                    return value;

                else if (!RawHTMLmode && value[0] == '%')
                {
                    string containedchars = Uri.UnescapeDataString(value);
                    return HTMLEncodingHelper.EscapeHtml(containedchars);
                }
                else
                {
                    if (RawHTMLmode)
                        value = "&" + value;
                    else
                        result.Append(@"<span class=""entityReference"">&");
                }
                result.Append((value + ';'));
            }
            else if (s == @"mq:pi")
            {
                string instruction = it.GetAttr("instruction").ValueString;

                return RawHTMLmode
                    ? ("<" + instruction + ">")
                    : HTMLEncodingHelper.EscapeHtml("<" + instruction + ">");
            }
            else if (s == @"tw:it")
            {
                string dt = "";
                foreach (AttrValPair attr in it.Attributes)
                {
                    if (attr.Name == "dt")
                    {
                        dt = attr.ValueString;
                        break;
                    }
                }
                result.Append(@"<span style='font-weight: bold; color: green;'>");
                result.Append("&lt;");
                if (it.TagType == InlineTagTypes.Close)
                    result.Append("/");

                result.Append(dt);

                if (it.TagType == InlineTagTypes.Empty)
                    result.Append("/");
                result.Append("&gt;");
                if (RawHTMLmode)
                    result.Append("</span>");
            }
            else if (s == @"mq:rxt")
            {
                foreach (AttrValPair attr in it.Attributes)
                {
                    if (attr.Name == "val")
                    {
                        return HTMLEncodingHelper.EscapeHtml(attr.ValueString);
                    }
                }
            }
            else if (s == @"mq:nt" && attributeValues.Count > 0)
            {
                if (!RawHTMLmode)
                    result.Append(@"<span class=""nontrans"">");

                string travar = HTMLEncodingHelper.EscapeHtml(attributeValues[0].ValueString);
                result.Append(travar);
            }
            // Closes the span opened by the non-raw branches above; branches that returned early
            // never reach this.
            if (result.Length > 0 && !RawHTMLmode)
                result.Append("</span>");

            return result.ToString();
        }

        /// <summary>
        /// Reads the row the attribute points to and returns its target plain text, or the source
        /// text while the target is empty.
        /// </summary>
        static string GetTranslatableAttrValue(IPreviewDataProvider doc, AttrValPair a)
        {
            TranslationRowForPreview 
                rowb = doc.GetRowForPreview(a.ValueRowGuid); 

            string t;
            if (rowb.Target.IsEmpty)
                t = rowb.Source.FinalPlainText;
            else
                t = rowb.Target.FinalPlainText;
            return t;
        }

        /// <summary>
        /// The first entry whose Compare accepts the tag decides; a null HtmlValue or no match
        /// gives an empty string.
        /// </summary>
        string GetFilterSpecificHtmlReplacementForTag(InlineTag it, Segment seg)
        {
            foreach (ITagPreviewInfo itpi in itpis)
            {
                if (itpi.Compare(it))
                    return itpi.HtmlValue == null ? string.Empty : itpi.HtmlValue;
            }

            return "";
        }
        #endregion

        #endregion

        #region ITagPreviewInfo related stuffs

        /// <summary>
        /// Builds a new list on each access, so a caller changing it affects no one else.
        /// </summary>
        public static List<string> PreviewResourceContainerHtmlTags
        {
            get
            {
                return new List<string>(new string[] { "link", "img", "script", "body" });
            }
        }

        /// <summary>
        /// Case-insensitive; any other tag throws, so callers check
        /// PreviewResourceContainerHtmlTags first.
        /// </summary>
        public static string GetPreviewResourceAttributeForHtmlTag(string tagname)
        {
            switch (tagname.ToLower(CultureInfo.InvariantCulture))
            {
                case "link":
                    return "href";
                case "img":
                case "script":
                    return "src";
                case "body":
                    return "background";
                default:
                    throw new System.Exception("This tag is not defined as a preview resource holder tag.");
            }
        }

        /// <summary>
        /// Load the inline tag conversion table from the specified preview folder
        /// </summary>
        /// <param name="previewFolderPath">Path to the preview folder holding the table</param>
        /// <returns>The loaded table, or null if it is not available</returns>
        private List<ITagPreviewInfo> LoadITagConversionTable(string previewFolderPath)
        {
            if (String.IsNullOrEmpty(previewFolderPath))
            {
                return null;
            }

            string filePath = Path.Combine(previewFolderPath, FileName);

            if (!File.Exists(filePath))
            {
                return null;
            }

            try
            {
                // Layout: a compact count followed by that many entries; any read error discards
                // the partial list and yields null.
                List<ITagPreviewInfo> ret = new List<ITagPreviewInfo>();
                using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    ByteBufferWithStream bbws = new ByteBufferWithStream(stream, ByteBufferWithStream.Mode.Read);
                    int cnt = bbws.ReadCompactNumber();
                    for (int i = 0; i < cnt; i++)
                    {
                        ret.Add(new ITagPreviewInfo(bbws));
                    }
                }
                return ret;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Writes the count, then each entry's compact form, in the layout LoadITagConversionTable
        /// reads, followed by an indented XML copy. If either write fails, the binary file is
        /// deleted, any error from that delete is ignored, and the original exception is rethrown.
        /// </summary>
        public static void SaveITagConversationTable(string previewFolderPath, List<ITagPreviewInfo> itagprevinfos)
        {
            string filePath = Path.Combine(previewFolderPath, FileName);

            try
            {
                using (Stream stream = File.Open(filePath, FileMode.Create))
                {
                    ByteBufferWithStream bbws = new ByteBufferWithStream(stream);
                    bbws.WriteCompactNumber(itagprevinfos.Count);
                    foreach (ITagPreviewInfo itpi in itagprevinfos)
                    {
                        itpi.CompactSave(bbws);
                    }
                }

                string xmlDebugPath = Path.ChangeExtension(filePath, "xml");
                using (Stream stream = File.Open(xmlDebugPath, FileMode.Create))
                {
                    using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        writer.Indentation = 2;

                        writer.WriteStartElement("itpis");
                        writer.WriteAttributeString("count", itagprevinfos.Count.ToString());
                        foreach (ITagPreviewInfo itpi in itagprevinfos)
                        {
                            itpi.XmlSave(writer);
                        }
                        writer.WriteFullEndElement();
                    }
                }
            }
            catch
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                }

                throw;
            }
        }

        #endregion
    }
}
