/*
 * Turns inline tags of a translation segment into HTML fragments for a preview, and stores that
 * mapping in a preview folder so it can be read back later. SaveInformation writes a list of
 * ITagPreviewInfo entries to a UTF-16 XML file. LoadInformation reads the file into a provider
 * instance, and GetHtmlReplacementForTag answers lookups from that list. Each tag is matched by
 * its serialized text, so the form written by InlineTag2String at save time must equal the form
 * produced for live tags at lookup time.
 */
using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.Common;
using System.Xml;
using System.IO;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Provides preview HTML for tags from entries loaded by LoadInformation, which is the only way
    /// to build an instance because the constructor is private.
    /// </summary>
    public class DOCXITagPreviewInformationProvider : RentaZo.Common.IITagPreviewInformationProvider
    {
        private const string FileName = "DOCXITagPreviewInfo.xml";
        private const string Tag_DOCXITagPreviewInformations = "DOCXITagPreviewInformations";
        /// <summary>
        /// Entries are searched in list order, so the first entry that matches a tag wins.
        /// </summary>
        private List<ITagPreviewInfo> itpinfos = new List<ITagPreviewInfo>();

        private DOCXITagPreviewInformationProvider()
        {
        }

        /// <summary>
        /// An "idx" pair is turned into an HTML comment so the text between the two tags is hidden
        /// in the preview. For example, tags [idx Open, idx Close] give "&lt;!--" and "--&gt;". A
        /// lone or unpaired idx tag gives a single space. Any other tag gets the HTMLValue of the
        /// first matching entry, or "" when no entry matches.
        /// </summary>
        public string GetHtmlReplacementForTag(RentaZo.Common.ITag it, RentaZo.Common.Segment seg)
        {
            if (it.Name == "idx")
            {
                int tag_index = -1;
                // Tags are matched by reference, not by value, and the last matching position is
                // kept.
                for (int i = 0; i < seg.Tags.Count; i++)
                {
                    if (it == seg.Tags[i])
                        tag_index = i;
                }

                if (tag_index < 0)
                    return " ";

                ITag other_tag = null;
                switch (it.Type)
                {
                    case RentaZo.Common.ITagType.Close:
                        int start_tag = -1;
                        // Only the nearest earlier element that is an ITag is checked, because the
                        // loop breaks on it whether or not it is an idx Open.
                        for (int i = tag_index - 1; i >= 0; i--)
                        {
                            if (seg.Tags[i] is RentaZo.Common.ITag)
                            {
                                other_tag = seg.Tags[i] as RentaZo.Common.ITag;
                                if (other_tag.Name == "idx" && other_tag.Type == RentaZo.Common.ITagType.Open)
                                {
                                    start_tag = i;
                                }
                                break;
                            }
                        }
                        if (start_tag == -1)
                            return " ";
                        return "-->";
                    case RentaZo.Common.ITagType.Open:
                        int end_tag = -1;
                        // Mirrors the Close case, checking only the nearest later ITag for an idx
                        // Close.
                        for (int i = tag_index + 1; i < seg.Tags.Count; i++)
                        {
                            if (seg.Tags[i] is RentaZo.Common.ITag)
                            {
                                other_tag = seg.Tags[i] as RentaZo.Common.ITag;
                                if (other_tag.Name == "idx" && other_tag.Type == RentaZo.Common.ITagType.Close)
                                {
                                    end_tag = i;
                                }
                                break;
                            }
                        }
                        if (end_tag == -1)
                            return " ";
                        return "<!--";
                    case RentaZo.Common.ITagType.OpenClose:
                        //Standalone tag should not happen
                        return " ";
                }
            }
            foreach (ITagPreviewInfo itpi in itpinfos)
            {
                if (itpi.Compare(it))
                    return itpi.HTMLValue == null ? string.Empty : itpi.HTMLValue;
            }
            return "";
        }

        /// <summary>
        /// On any failure the partly written file is deleted, as far as possible, and the original
        /// exception is rethrown, so no truncated file is left for LoadInformation to read.
        /// </summary>
        internal static void SaveInformation(string previewDir, List<ITagPreviewInfo> itpinfos)
        {
            string filename = Path.Combine(previewDir, DOCXITagPreviewInformationProvider.FileName);
            try
            {
                using (XmlTextWriter xtw = new XmlTextWriter(filename, Encoding.Unicode))
                {
                    // Saving with no indentation leaves no whitespace nodes between entries, which
                    // the reading loop in LoadInformation steps over element by element.
                    xtw.Formatting = Formatting.None;
                    xtw.WriteStartElement(DOCXITagPreviewInformationProvider.Tag_DOCXITagPreviewInformations);
                    foreach (ITagPreviewInfo itpi in itpinfos)
                    {
                        ITagPreviewInfo.Save(itpi, xtw);
                    }
                    xtw.WriteFullEndElement();
                }
            }
            catch
            {
                try
                {
                    File.Delete(filename);
                }
                catch { }
                throw;
            }
        }

        /// <summary>
        /// Returns null when the file is missing, when the root element is absent, or on any read
        /// error, so callers must handle null as meaning no preview information.
        /// </summary>
        public static IITagPreviewInformationProvider LoadInformation(string previewFolderPath)
        {
            string filename = Path.Combine(previewFolderPath, DOCXITagPreviewInformationProvider.FileName);
            if (!File.Exists(filename))
                return null;
            try
            {
                using (XmlTextReader xtr = new XmlTextReader(filename))
                {
                    // Clearing the resolver stops the reader from fetching external DTDs or
                    // entities named in the file.
                    xtr.XmlResolver = null;
                    if (!xtr.ReadToFollowing(DOCXITagPreviewInformationProvider.Tag_DOCXITagPreviewInformations))
                        return null;

                    // Moves past the root start tag toward the first entry.
                    xtr.Read();
                    DOCXITagPreviewInformationProvider docxitaginfoprov = new DOCXITagPreviewInformationProvider();

                    OpenXMLHelper.SkipXmlWSes(xtr);
                    // The loop stops when the reader reaches the root end tag. If the file ends
                    // early, the reader's Name becomes empty, Load throws, and the catch returns
                    // null.
                    while (xtr.Name != DOCXITagPreviewInformationProvider.Tag_DOCXITagPreviewInformations)
                    {
                        docxitaginfoprov.itpinfos.Add(ITagPreviewInfo.Load(xtr));
                    }

                    return docxitaginfoprov;
                }
            }
            catch
            {
                return null;
            }
        }
    }

    #region ITagPreviewInfo
    
    /// <summary>
    /// Links one tag to its preview HTML, plus numbered start and end marker strings. Instances
    /// built from a live tag carry the tag and markers, while instances built by Load carry only
    /// the serialized tag text used by Compare.
    /// </summary>
    internal class ITagPreviewInfo
    {
        private const string DelimiterStart = "MMQITP";
        private const string DelimiterEnd = "PTIQMM";

        private static string Tag_DOCXITagPreviewInformation = "DOCXITagPreviewInformation";
        private static string Att_Formating = "formating";
        private static string Val_Yes = "yes";
        private static string Val_No = "no";
        private static string Tag_Tag = "Tag";
        private static string Tag_Value = "Value";

        private RentaZo.Common.ITag tag;
        private bool formating;
        private string value;
        private string replacementStringStart;
        private string replacementStringEnd;

        #region Public properties
        public RentaZo.Common.ITag Tag
        {
            get
            {
                return tag.Clone();
            }
        }

        public bool Formating
        {
            get
            {
                return formating;
            }
        }

        public string HTMLValue
        {
            get
            {
                return value;
            }
            set
            {
                // Carriage returns and line feeds become spaces, so "a\r\nb" is stored as "a  b"
                // and the value stays on one line.
                this.value = value.Replace('\r', ' ');
                this.value = this.value.Replace('\n', ' ');
            }
        }

        public string StartDelimiter
        {
            get
            {
                return replacementStringStart;
            }
        }

        public string EndDelimiter
        {
            get
            {
                return replacementStringEnd;
            }
        }
        #endregion

        /// <summary>
        /// Markers are built from the counter: tagcounter 3 gives "MMQITP3|" and "|3PTIQMM".
        /// </summary>
        public ITagPreviewInfo(RentaZo.Common.ITag tag, bool formating, int tagcounter)
        {
            this.tag = tag.Clone();
            this.formating = formating;
            this.replacementStringStart = DelimiterStart + tagcounter.ToString() + "|";
            this.replacementStringEnd = "|" + tagcounter.ToString() + DelimiterEnd;
        }

        /// <summary>
        /// Used only by Load, and it leaves the tag and the markers unset.
        /// </summary>
        ITagPreviewInfo(bool formating, string tagvalue, string htmlchunk)
        {
            this.formating = formating;
            this.tagvalue = tagvalue;
            this.value = htmlchunk;
        }

        /// <summary>
        /// Writes &lt;DOCXITagPreviewInformation
        /// formating="yes|no"&gt;&lt;Tag&gt;…&lt;/Tag&gt;&lt;Value&gt;…&lt;/Value&gt;&lt;/DOCXITagPreviewInformation&gt;.
        /// WriteString escapes the markup inside both elements. The text
        /// "class=MsoFootnoteReference" is removed from the HTML before it is written.
        /// </summary>
        public static void Save(ITagPreviewInfo itpi, XmlTextWriter file)
        {
            file.WriteStartElement(Tag_DOCXITagPreviewInformation);
            file.WriteAttributeString(Att_Formating, itpi.Formating ? Val_Yes : Val_No);
            file.WriteStartElement(Tag_Tag);
            file.WriteString(InlineTag2String(itpi.Tag));
            file.WriteFullEndElement();
            file.WriteStartElement(Tag_Value);
            string s = itpi.HTMLValue;
            if (s != null)
                s = s.Replace("class=MsoFootnoteReference", "");
            file.WriteString(s);
            file.WriteFullEndElement();
            file.WriteFullEndElement();
        }

        /// <summary>
        /// Builds the canonical text used for matching. An Open tag "b" with id=1 gives `&lt;b
        /// id="1" &gt;`, a Close tag gives `&lt;/b &gt;`, and an OpenClose tag "br" gives `&lt;br
        /// /&gt;`. Attributes keep their order, so the same attributes in a different order do not
        /// match.
        /// </summary>
        private static string InlineTag2String(ITag iTag)
        {
            StringBuilder s = new StringBuilder();
            s.Append("<");
            if (iTag.Type == ITagType.Close)
                s.Append("/");
            s.Append(iTag.Name);
            foreach (Attr a in iTag.Attributes)
            {
                // A hyperlink's tooltip is left out, so two links that differ only in tooltip
                // serialize the same and share one entry.
                if (iTag.Name == "hlnk" && a.Name == "tooltip")
                    continue;
                s.Append(" " + a.Name);
                s.Append("=\"" + a.Value.Replace("\"", "&quot;") + "\"");
            }
            s.Append(" ");
            if (iTag.Type == ITagType.OpenClose)
                s.Append("/");
            s.Append(">");
            return s.ToString();
        }

        //Itaginfoprovider, <DOCXITagPreviewInformation><Tag>...</Tag><Value>...</Value></DOCXITagPreviewInformation>
        internal static ITagPreviewInfo Load(XmlTextReader reader)
        {
            // Requires the reader to be on an entry's start element. Any missing element or
            // attribute raises ApplicationException, which LoadInformation turns into a null
            // result.
            if (reader.Name != Tag_DOCXITagPreviewInformation)
                throw new ApplicationException();

            if (!reader.MoveToAttribute(Att_Formating))
                throw new ApplicationException();
            // Any value other than "yes", including "no" or an unexpected value, means false.
            bool formating = reader.Value == Val_Yes;

            if (!reader.ReadToFollowing(Tag_Tag))
                throw new ApplicationException();
            string tagvalue = reader.ReadString();

            if (!reader.ReadToFollowing(Tag_Value))
                throw new ApplicationException();
            string htmlchunk = reader.ReadString();

            ITagPreviewInfo itpi = new ITagPreviewInfo(formating, tagvalue, htmlchunk);
            // Skips whatever remains inside the entry so that ReadEndElement consumes this entry's
            // end tag and leaves the reader at the next entry or at the root end tag.
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != Tag_DOCXITagPreviewInformation)
                reader.Read();

            reader.ReadEndElement();
            return itpi;
        }

        /// <summary>
        /// Stays empty for instances built from a live tag. Since a serialized tag always starts
        /// with "&lt;", those instances never match in Compare.
        /// </summary>
        string tagvalue = string.Empty;
        /// <summary>
        /// Compares ordinally with the stored text, so case and spacing must agree exactly with
        /// what InlineTag2String wrote at save time.
        /// </summary>
        internal bool Compare(RentaZo.Common.ITag it)
        {
            string itstr = InlineTag2String(it);
            return itstr == tagvalue;
        }
    }
    #endregion
}
