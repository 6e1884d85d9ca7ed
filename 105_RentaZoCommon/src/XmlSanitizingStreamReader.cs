using System.IO;
using System.Text;

namespace RentaZo.Common
{
    /// <summary>
    /// A stream reader for XML that drops the characters XML 1.0 does not allow (control
    /// characters other than tab, line feed and carriage return, and U+FFFE/U+FFFF), so that an
    /// XmlReader over it does not fail on them. Surrogate characters are passed on as they are.
    /// Used by 214's SDL termbase import and 234's TTX converter.
    /// </summary>
    public class XmlSanitizingStreamReader : StreamReader
    {
        public XmlSanitizingStreamReader(Stream stream)
            : base(stream)
        {
        }

        public XmlSanitizingStreamReader(Stream stream, Encoding encoding)
            : base(stream, encoding)
        {
        }

        public static bool IsLegalXmlChar(int character)
        {
            return character == 0x9 || character == 0xA || character == 0xD
                || (character >= 0x20 && character <= 0xFFFD && character != 0xFFFE);
        }

        public override int Read()
        {
            int character;
            do
            {
                character = base.Read();
            }
            while (character != -1 && !IsLegalXmlChar(character));
            return character;
        }

        public override int Peek()
        {
            int character;
            while ((character = base.Peek()) != -1 && !IsLegalXmlChar(character))
            {
                base.Read();
            }
            return character;
        }

        public override int Read(char[] buffer, int index, int count)
        {
            // A block made only of illegal characters reads on, so that 0 still means the end.
            int kept;
            do
            {
                int read = base.Read(buffer, index, count);
                if (read == 0)
                    return 0;
                kept = 0;
                for (int i = index; i < index + read; i++)
                {
                    if (IsLegalXmlChar(buffer[i]))
                        buffer[index + kept++] = buffer[i];
                }
            }
            while (kept == 0);
            return kept;
        }

        public override string ReadToEnd()
        {
            StringBuilder sb = new StringBuilder();
            char[] buffer = new char[4096];
            int read;
            while ((read = Read(buffer, 0, buffer.Length)) > 0)
            {
                sb.Append(buffer, 0, read);
            }
            return sb.ToString();
        }
    }
}
