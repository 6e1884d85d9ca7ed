/*
 * Holds one lookup highlight span (start, length and hit type) and converts it to and from a
 * compact binary form. CompactSave and the ByteBuffer constructor must keep the same order: start,
 * length, then the hit type as one byte.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.WebTrans
{
	public class LookupHighlight : ICompactSerializable
	{
		public readonly CharIndex Start;
		public readonly int Length;
		public readonly LookupHitType HitType;

		public LookupHighlight(CharIndex start, int length, LookupHitType hitType)
		{
			Start = start;
			Length = length;
			HitType = hitType;
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
			h.SaveFlags();
			// Start is written as its Value number and cast back to CharIndex when read.
			buf.WriteCompactNumber(Start.Value);
			buf.WriteCompactNumber(Length);
			buf.WriteByte((byte)HitType);
		}

		public LookupHighlight(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);
			Start = (CharIndex)buf.ReadCompactNumber();
			Length = buf.ReadCompactNumber();
			HitType = (LookupHitType)buf.ReadByte();
			if (h.GetSkipBytes())
			{
				h.SkipToEndOfSkipRegion();
			}
		}
	}
}
