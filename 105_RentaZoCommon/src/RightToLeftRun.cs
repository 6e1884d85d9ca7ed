using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
    /// <summary>
    /// A right-to-left run of a segment's text (Start is a 0-based text index).
    /// </summary>
    public struct RightToLeftRun
    {
        public int Start;
        public int Length;

        public RightToLeftRun(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.Write2ByteUint(Start);
            buf.Write2ByteUint(Length);
        }

        public void CompactLoad(ByteBuffer buf)
        {
            Start = buf.Read2ByteUint();
            Length = buf.Read2ByteUint();
        }
    }
}
