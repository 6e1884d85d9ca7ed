/*
 * Tokenises the text held in a MemoryStream into blocks for TdtaNode's parser. Each ReadNextUnit
 * call skips whitespace, then sets BlockType and Value, or ByteValues, for one block. A block is
 * "<<", ">>", a "/"-prefixed key, "[", "]", or, directly after a key, a scalar value, a binary
 * value or the start of an array of elements. What counts as a value depends on the previous
 * block, so the reader keeps the last BlockType between calls, and several helpers peek ahead and
 * restore Position when their guess fails. Characters come from the underlying BinaryReader, and
 * stepping back by one position assumes the last character took one byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RentaZo.DocConverters.PSD
{
    public class TdtaReader : BinaryReader
    {
        /// <summary>
        /// Text of the last token or scalar value; it is not updated for BinaryData or for an
        /// ArrayOpen found after a key.
        /// </summary>
        public String Value;
        /// <summary>
        /// Whitespace skipped before the last token plus the single whitespace character that ended
        /// it; not set for values read after a key.
        /// </summary>
        public String WhiteSpace;
        public TdtaBlockType BlockType;
        /// <summary>
        /// BlockType as it was before the current ReadNextUnit call; it decides whether the next
        /// non-whitespace text is read as a value.
        /// </summary>
        private TdtaBlockType lastNodeType;
        public byte[] ByteValues;

        public TdtaReader(MemoryStream s) : base(s)
        {
        }

        public long Position
        {
            get
            {
                return this.BaseStream.Position;
            }
            set
            {
                this.BaseStream.Position = value;
            }
        }

        public long BytesToEnd
        {
            get { return this.BaseStream.Length - this.BaseStream.Position; }
        }

        public bool EndOfStream
        {
            get { return this.BytesToEnd == 0; }
        }

        public void ReadNextUnit()
        {
            StringBuilder value = new StringBuilder();
            StringBuilder whiteSpace = new StringBuilder();
            bool valueDone = false;
            lastNodeType = BlockType;
            long position = this.Position;
            char firstCharater = '0';
            while (!valueDone && !EndOfStream)
            {
                Char ch = (Char)this.Read();
                if (Char.IsWhiteSpace(ch))
                {
                    whiteSpace.Append(ch);
                }
                else
                {
                    valueDone = true;
                    firstCharater = ch;
                    value.Append(ch);
                }
            }

            // Right after a key, anything not starting with '<', '/' or '>' is that key's value.
            // The reader steps back onto its first character and tries, in order, an array of
            // elements, a binary value, then a plain string. Example: after key "/Size", the text
            // " 12 /Next" yields Data with Value "12", with the reader left on '/'.
            if (lastNodeType == TdtaBlockType.Element && firstCharater != '<' && firstCharater != '/' && firstCharater != '>')
            {
                --this.Position;
                if (arrayIsNext())
                {
                    this.BlockType = TdtaBlockType.ArrayOpen;
                    return;
                }
                else if (isBinaryDataNext())
                {
                    this.BlockType = TdtaBlockType.BinaryData;
                    this.ByteValues = readBinaryValue();
                    return;
                }
                else
                {
                    this.BlockType = TdtaBlockType.Data;
                    this.Value = readStringValue();
                    return;
                }
            }

            // Otherwise the token runs up to the next whitespace character, which is consumed;
            // e.g. "<<\n" gives OpenTag, and any token not matched below throws.
            bool keepReading = true;
            while (keepReading && !EndOfStream)
            {
                Char ch = (Char)this.Read();
                if (Char.IsWhiteSpace(ch))
                {
                    keepReading = false;
                    whiteSpace.Append(ch);
                }
                else
                {
                    value.Append(ch);
                }
            }

            this.Value = value.ToString();
            this.WhiteSpace = whiteSpace.ToString();
            if (this.Value == "<<")
            {
                this.BlockType = TdtaBlockType.OpenTag;
            }
            else if (this.Value == ">>")
            {
                this.BlockType = TdtaBlockType.CloseTag;
            }
            else if (this.Value.StartsWith("/"))
            {
                this.BlockType = TdtaBlockType.Element;
            }
            else if (this.Value == "[")
            {
                this.BlockType = TdtaBlockType.ArrayOpen;
            }
            else if (this.Value == "]")
            {
                this.BlockType = TdtaBlockType.ArrayClose;
            }
            else
            {
                throw new Exception("Unexpected block");
            }
        }

        /// <summary>
        /// True only for "[" followed, after optional whitespace, by "&lt;", i.e. an array of
        /// "&lt;&lt;" elements. On true the '[' stays consumed and the reader steps back onto the
        /// '&lt;' so the next unit reads "&lt;&lt;"; on false the position is restored. Other
        /// bracketed text such as "[ 1 2 ]" is then read as a plain string.
        /// </summary>
        private bool arrayIsNext()
        {
            long position = this.Position;
            char nextChar = this.ReadChar();
            if (nextChar != '[')
            {
                --this.Position;
                return false;
            }

            string nextString = this.ReadToNextNonWSChar();
            if (nextString.EndsWith("<"))
            {
                --this.Position;
                return true;
            }
            else
            {
                this.Position = position;
                return false;
            }
        }

        /// <summary>
        /// Reads characters until a whitespace character is followed by '/' or '&gt;', the start of
        /// the next key or of a close tag. That character is pushed back for the next unit, and the
        /// collected text is trimmed. Reaching the end of the stream first makes ReadChar throw
        /// EndOfStreamException.
        /// </summary>
        private String readStringValue()
        {
            StringBuilder sb = new StringBuilder();
            bool keepReading = false;
            char[] endChar = new char[2];
            while (!keepReading)
            {
                endChar[0] = endChar[1];
                endChar[1] = this.ReadChar();
                if (Char.IsWhiteSpace(endChar[0]))
                {
                    if (endChar[1] == '/' || endChar[1] == '>')
                    {
                        keepReading = true;
                        --this.Position;
                        return sb.ToString().Trim();
                    }
                }
                sb.Append(endChar[1]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Collects raw bytes after the opener until byte 41 is followed by a whitespace byte and
        /// the byte after those two is not 25. The 41 and the whitespace byte are consumed but not
        /// returned, and the reader is left on the byte after them.
        /// </summary>
        private byte[] readBinaryValue()
        {
            List<byte> returnbytes = new List<byte>();
            bool keepReading = false;
            byte firstByte = (byte)this.ReadByte();
            while (!keepReading)
            {
                byte secondByte = (byte)this.ReadByte();
                if (firstByte == 41 && char.IsWhiteSpace((char)secondByte))
                {
                    // maybe this is the end of the string
                    byte closeParen = (byte)this.ReadByte();
                    --this.Position;
                    if (closeParen != 25)
                    {
                        // end of the string reached
                        return returnbytes.ToArray();
                    }
                }
                returnbytes.Add(firstByte);
                firstByte = secondByte;
            }
            return returnbytes.ToArray();
        }

        /// <summary>
        /// Consumes the three-byte opener when it is present and otherwise restores the position;
        /// fewer than three remaining bytes count as no match.
        /// </summary>
        private bool isBinaryDataNext()
        {
            long position = this.Position;
            byte[] open = this.ReadBytes(3);
            if (open.Length == 3 && open[0] == '(' && open[1] == 0xfe && open[2] == 0xff)
            {
                return true;
            }
            else
            {
                this.Position=position;
                return false;
            }
        }

        /// <summary>
        /// Consumes a run of whitespace plus the first non-whitespace character and returns all of
        /// them; throws at end of stream.
        /// </summary>
        public string ReadToNextNonWSChar()
        {
            StringBuilder sb = new StringBuilder();
            char ch;
            do
            {
                ch = this.ReadChar();
                sb.Append(ch);
            }
            while (Char.IsWhiteSpace(ch));

            return sb.ToString();
        }

        /// <summary>
        /// Reads two-byte big-endian UTF-16 units until the pair 0, 13 is followed by byte 41;
        /// those three bytes are consumed and dropped. If the pair is followed by any other byte,
        /// that byte is pushed back and the pair is kept as text.
        /// </summary>
        public string ReadUnicodeString()
        {
            StringBuilder sb = new StringBuilder();
            bool keepGoing = false;

            while (!keepGoing)
            {
                byte[] next = this.ReadBytes(2);
                if (next[0] == 0 && next[1] == 13)
                {
                    byte twoAfter = this.ReadByte();
                    if (twoAfter == 41)
                    {
                        keepGoing = true;
                    }
                    else
                    {
                        --this.Position;
                    }
                }
                if (!keepGoing)
                {
                    string nextString = Encoding.BigEndianUnicode.GetString(next);
                    sb.Append(nextString);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// None is the state before the first block is read.
        /// </summary>
        public enum TdtaBlockType
        {
            None,
            OpenTag,
            CloseTag,
            Element,
            Data,
            BinaryData,
            ArrayOpen,
            ArrayClose
        }
    }
}
