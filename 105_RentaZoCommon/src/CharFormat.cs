using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
    /// <summary>
    /// A bold, italic or underlined range of a segment's text (Start is a 0-based text index). A
    /// value type: Segment loads array elements in place.
    /// </summary>
    public struct CharFormat
    {
        public CharFormatType FormatType;
        public int Start;
        public int Length;

        public CharFormat(CharFormatType formatType)
            : this(formatType, 0, 0)
        {
        }

        public CharFormat(CharFormatType formatType, int start, int length)
        {
            FormatType = formatType;
            Start = start;
            Length = length;
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteByte((byte)FormatType);
            buf.Write2ByteUint(Start);
            buf.Write2ByteUint(Length);
        }

        public void CompactLoad(ByteBuffer buf)
        {
            FormatType = (CharFormatType)buf.ReadByte();
            Start = buf.Read2ByteUint();
            Length = buf.Read2ByteUint();
        }
    }
}
