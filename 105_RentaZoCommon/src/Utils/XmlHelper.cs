using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.Common.Utils
{
    /// <summary>
    /// Helpers for XML files. An instance reads the elements of a file in their fixed order from an
    /// XmlReader; context names the file kind in the errors.
    /// </summary>
    public class XmlHelper
    {
        private readonly XmlReader reader;

        public XmlHelper(XmlReader reader)
        {
            this.reader = reader;
        }

        public string ReadXmlAttributeAsString(string context, string name)
        {
            string value = reader.GetAttribute(name);
            if (value == null)
                throw new XmlException(string.Format("XML attribute {0} is expected ({1}).", name, context));
            return value;
        }

        /// <summary> Reads the next element (or the first of that name below the current one), which must be there. </summary>
        public string ReadXmlElementAsString(string context, string name)
        {
            if (!reader.IsStartElement(name) && !reader.ReadToFollowing(name))
                ThrowIfElementNotFound(context, name);
            return reader.ReadElementContentAsString();
        }

        /// <summary> Reads the next element if it has this name, else gives null. </summary>
        public string ReadXmlElementAsStringOpt(string name)
        {
            return reader.IsStartElement(name) ? reader.ReadElementContentAsString() : null;
        }

        /// <summary> Moves the reader to the next element, so its name can be checked. </summary>
        public void MoveToNextElement()
        {
            reader.MoveToContent();
        }

        /// <summary> The text without the characters XML 1.0 cannot hold (a lone surrogate included); null stays null. </summary>
        public static string SanitizeString(string text)
        {
            if (text == null)
                return null;
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                    sb.Append(text[i]).Append(text[++i]);
                else if (XmlConvert.IsXmlChar(text[i]))
                    sb.Append(text[i]);
            }
            return sb.ToString();
        }

        public static void ThrowIfElementNotFound(string context, string name)
        {
            throw new XmlException(string.Format("XML element {0} is expected ({1}).", name, context));
        }

        /// <summary>
        /// Moves the stream past the header that a resource file starts with (up to the end tag of
        /// rootElement, and the line break after it if skipLineBreak). Without a header the stream
        /// goes back to where it was, or throwIfHeaderNotFound throws.
        /// </summary>
        public static void SetPositionAfterHeaderInStream(Stream stream, string rootElement, bool skipLineBreak, bool throwIfHeaderNotFound)
        {
            long start = stream.Position;
            byte[] endTag = Encoding.ASCII.GetBytes("</" + rootElement + ">");
            int matched = 0, b;
            while ((b = stream.ReadByte()) != -1)
            {
                matched = b == endTag[matched] ? matched + 1 : (b == endTag[0] ? 1 : 0);
                if (matched < endTag.Length)
                    continue;
                if (skipLineBreak)
                {
                    do b = stream.ReadByte(); while (b == '\r' || b == '\n');
                    if (b != -1)
                        stream.Position--;
                }
                return;
            }
            stream.Position = start;
            if (throwIfHeaderNotFound)
                ThrowIfElementNotFound("header", rootElement);
        }

        /// <summary>
        /// True if the stream holds nothing but white space (after a byte order mark), so it cannot be read as XML.
        /// Reads the stream from its position and leaves it open.
        /// </summary>
        public static bool IsEmptyFile(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                int c;
                while ((c = reader.Read()) != -1)
                {
                    if (!char.IsWhiteSpace((char)c) && c != '\uFEFF')
                        return false;
                }
                return true;
            }
        }
    }
}
