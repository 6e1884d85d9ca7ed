/*
 * Stores and looks up the HTML that replaces inline tags in an XLSX preview. SaveInformation
 * writes a list of ITagPreviewInfo entries to one XML file in the preview directory, and
 * LoadInformation reads that file back into a provider. Each entry is stored as a Tag element,
 * holding the tag rendered by InlineTag2String, and a Value element holding the HTML. A loaded
 * entry keeps only that tag text, so GetHtmlReplacementForTag renders the queried tag the same way
 * and compares the two strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using RentaZo.Common;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.XLSX
{
	public class XLSXITagPreviewInformationProvider : IITagPreviewInformationProvider
	{
        private const string FileName = "XLSXITagPreviewInfo.xml";
        private const string Tag_XLSXITagPreviewInformations = "XLSXITagPreviewInformations";
        /// <summary>
        /// Filled only by LoadInformation; the constructor is private, so every instance comes from
        /// that method.
        /// </summary>
        List<ITagPreviewInfo> itpinfos = new List<ITagPreviewInfo>();
		#region IIDRProvider Members

        private XLSXITagPreviewInformationProvider()
        {
        }

        /// <summary>
        /// Scans the entries in order and the first match wins. A match with a null HTMLValue and
        /// no match at all both give an empty string.
        /// </summary>
        public string GetHtmlReplacementForTag(ITag it, Segment seg)
        {
            foreach (ITagPreviewInfo itpi in itpinfos)
            {
                if (itpi.Compare(it))
                {
                    return itpi.HTMLValue == null ? string.Empty : itpi.HTMLValue;
                }
            }

            return "";
        }

        /// <summary>
        /// Saves the information to file fo the given directory
        /// </summary>
        /// <param name="previewDir">The directory where to save the file</param>
        /// <param name="itpinfos">The list of IITPInfos</param>
        internal static void SaveInformation(string previewDir, List<ITagPreviewInfo> itpinfos)
        {
            string file = Path.Combine(previewDir, FileName);
            // On any failure the partly written file is deleted, errors from the delete are
            // ignored and the original exception is rethrown, so LoadInformation never sees a
            // truncated file.
            try
            {
                // Writes UTF-16 with no indentation, and the root element wraps one element per
                // entry.
                using (XmlTextWriter reader = new XmlTextWriter(file, Encoding.Unicode))
                {
                    reader.Formatting = Formatting.None;
                    reader.WriteStartElement(Tag_XLSXITagPreviewInformations);
                    foreach (ITagPreviewInfo itpi in itpinfos)
                    {
                        ITagPreviewInfo.Save(itpi, reader);
                    }
                    reader.WriteFullEndElement();
                }
            }
            catch
            {
                try
                {
                    File.Delete(file);
                }
                catch { }

                throw;
            }
        }

        /// <summary>
        /// Loads the information from the given folder.
        /// </summary>
        /// <param name="previewFolderPath"></param>
        /// <returns></returns>
        public static IITagPreviewInformationProvider LoadInformation(string previewFolderPath)
        {
            string file = Path.Combine(previewFolderPath, FileName);
            // A missing file, a missing root element or any read error (see the catch below) all
            // give null, so a caller cannot tell these cases apart.
            if (!File.Exists(file))
            {
                return null;
            }

            try
            {
                using (XmlTextReader reader = new XmlTextReader(file))
                {
                    if (!reader.ReadToFollowing(Tag_XLSXITagPreviewInformations))
                        return null;
                    // Moves past the root start tag. WriteFullEndElement always writes an explicit
                    // end tag, so an empty list leaves the reader on the root end element and the
                    // loop adds nothing.
                    reader.Read();
                    XLSXITagPreviewInformationProvider itpInfo = new XLSXITagPreviewInformationProvider();
                    OpenXMLHelper.SkipXmlWSes(reader);
                    // Ends only because each Load call consumes its entry's end element, which
                    // leaves the reader on the next entry or on the root end tag.
                    while (reader.Name != Tag_XLSXITagPreviewInformations)
                    {
                        itpInfo.itpinfos.Add(ITagPreviewInfo.Load(reader));
                    }
                    return itpInfo;
                }
            }
            catch
            {
                return null;
            }
        }
		#endregion
	}
    /// <summary>
    /// Class that holds the information of the body tags for the XLSX filter.
    /// </summary>
    internal class ITagPreviewInfo
    {
        private const string DelimiterStart = "MMQITP";
        private const string DelimiterEnd = "PTIQMM";
        private static string Tag_XLSXITagPreviewInformation = "XLSXITagPreviewInformation";
        private static string Tag_Tag = "Tag";
        private static string Tag_Value = "Value";

        private ITag tag;
        private String value;
        private String replacementStringStart;
        private String replacementStringEnd;

        public ITag Tag
        {
            get 
            {
                return tag.Clone();
            }
        }

        /// <summary>
        /// Sets and returns the replacement value.
        /// </summary>
        public string HTMLValue
        {
            get
            {
                return this.value;
            }
            set
            {
                // CR and LF each become a space, so "a\r\nb" becomes "a  b" and the stored HTML
                // fits on one line. Assigning null throws, because Replace is called on it.
                this.value = value.Replace('\r', ' ').Replace('\n', ' ');
            }
        }

        /// <summary>
        /// Returns the string that will be used as start replacement
        /// in the XSL transoformation.
        /// </summary>
        public string StartDelimiter
        {
            get
            {
                return replacementStringStart;
            }
        }

        /// <summary>
        /// Returns the string that will be used as end replacement
        /// in the XSL transformation
        /// </summary>
        public string EndDelimiter
        {
            get
            {
                return replacementStringEnd;
            }
        }

        /// <summary>
        /// Creates a itpi object.
        /// </summary>
        /// <param name="tag">The ITag to use as reference.</param>
        /// <param name="tagcounter">The counter of the tag</param>
        public ITagPreviewInfo(ITag tag, int tagcounter)
        {
            this.tag = tag.Clone();
            // With tagcounter 7 the delimiters are "MMQITP7|" and "|7PTIQMM".
            this.replacementStringStart = DelimiterStart + tagcounter.ToString() + "|";
            this.replacementStringEnd = "|" + tagcounter.ToString() + DelimiterEnd;
        }

		/// <summary>
		/// The serialized tag that Compare matches against. Only the private loading constructor
		/// sets it.
		/// </summary>
		private string tagvalue = string.Empty;
		private ITagPreviewInfo(string tagvalue, string htmlchunk)
		{
			this.tagvalue = tagvalue;
			this.value = htmlchunk;
		}

        public static void Save(ITagPreviewInfo itpi, XmlTextWriter file)
        {
            file.WriteStartElement(Tag_XLSXITagPreviewInformation);

            file.WriteStartElement(Tag_Tag);
            // Uses the same rendering that Compare applies later, so the saved text matches a tag
            // only if InlineTag2String produces identical output for it.
            file.WriteString(InlineTag2String(itpi.Tag));
            file.WriteFullEndElement();

            file.WriteStartElement(Tag_Value);
            string val = itpi.HTMLValue;
            file.WriteString(val);
            file.WriteFullEndElement();

            file.WriteFullEndElement();
        }

        /// <summary>
        /// Always adds a space before the closing "/" or "&gt;". An end tag b with no attributes
        /// gives "&lt;/b &gt;", and a stand-alone tag br with attribute x="1" gives "&lt;br x="1"
        /// /&gt;". Save and Compare both depend on this exact output.
        /// </summary>
        private static string InlineTag2String(ITag iTag)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<");
            if (iTag.Type == ITagType.EndTag)
            {
                sb.Append("/");
            }
            sb.Append(iTag.Name);

            foreach (Attr attr in iTag.Attributes)
            {
                sb.Append(" ");
                sb.Append(attr.Name + "=\"" + attr.Value + "\"");
            }
            sb.Append(" ");

            if (iTag.Type == ITagType.StandAloneTag)
            {
                sb.Append("/");
            }
            sb.Append(">");

            return sb.ToString();
        }
		/// <summary>
		/// Expects the reader on an entry's start element. It reads the Tag and Value texts,
		/// advances to that entry's end element and consumes it. A structure it does not expect
		/// throws ApplicationException, which LoadInformation turns into null.
		/// </summary>
		internal static ITagPreviewInfo Load(XmlTextReader reader)
		{
            if (reader.Name != Tag_XLSXITagPreviewInformation)
                throw new ApplicationException();
            if (!reader.ReadToFollowing(Tag_Tag))
                throw new ApplicationException();
			string tvalue = reader.ReadString();
			if (!reader.ReadToFollowing(Tag_Value))
				throw new ApplicationException();
			string hvalue = reader.ReadString();
			ITagPreviewInfo toreturn = new ITagPreviewInfo(tvalue, hvalue);
			while (reader.NodeType != XmlNodeType.EndElement || reader.Name != Tag_XLSXITagPreviewInformation)
				reader.Read();
			reader.ReadEndElement();
			return toreturn;
		}

		/// <summary>
		/// Ordinal string comparison, so tag name, attribute order, attribute case and spacing must
		/// all match the saved text exactly.
		/// </summary>
		internal bool Compare(ITag it)
		{
			string tag = InlineTag2String(it);
			return tag==tagvalue;
		}
	}
}
