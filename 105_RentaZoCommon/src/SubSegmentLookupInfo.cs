using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
    /// <summary>
    /// A part of a segment's text (StartPos 0-based, Length) that a lookup found, with the found
    /// entry's ID. Segment keeps its list in step with text edits.
    /// </summary>
    public class SubSegmentLookupInfo
    {
        public int StartPos;
        public int Length;
        public string ID;

        public SubSegmentLookupInfo()
        {
        }

        public SubSegmentLookupInfo(SubSegmentLookupInfo other)
        {
            StartPos = other.StartPos;
            Length = other.Length;
            ID = other.ID;
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.Write3ByteUint(StartPos);
            buf.Write3ByteUint(Length);
            buf.WriteString(ID ?? string.Empty);
        }

        public void CompactLoad(ByteBuffer buf)
        {
            StartPos = (int)buf.Read3ByteUint();
            Length = (int)buf.Read3ByteUint();
            ID = buf.ReadString();
        }
    }
}
