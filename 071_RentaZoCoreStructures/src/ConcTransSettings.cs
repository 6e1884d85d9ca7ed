/*
 * Carries three limits, two one-byte scores and a two-byte count, and writes them after the helper
 * flags in a fixed order that the ByteBuffer constructor reads back in the same order.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    public class ConcTransSettings : ICompactSerializable
	{
        public byte AbsScoreLimit
        {
            get; set;
        }

        public byte RelScoreLimit
        {
            get; set;
        }

        public ushort TopScoreCount
        {
            get; set;
        }

	    public ConcTransSettings()
	    {
	        AbsScoreLimit = 0;
	        RelScoreLimit = 0;
	        // The defaults are both limits at zero and a count of 1000, which fits both the ushort
	        // and the two-byte field written below.
	        TopScoreCount = 1000;
	    }

        public virtual void CompactSave(ByteBuffer buf)
		{
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
            csh.SaveFlags();

            buf.WriteByte(this.AbsScoreLimit);
            buf.WriteByte(this.RelScoreLimit);
            buf.WriteNByteUint(2, (uint)this.TopScoreCount);
		}

        public ConcTransSettings(ByteBuffer buf)
		{
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
            
            AbsScoreLimit = buf.ReadByte();
            RelScoreLimit = buf.ReadByte();
            TopScoreCount = (ushort)buf.ReadNByteUint(2);

            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
		}
	}
}
