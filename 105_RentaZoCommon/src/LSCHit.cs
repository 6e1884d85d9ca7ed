/*
 * Holds a hit for a range of a lookup segment's text: the range, an optional target text, a
 * confidence, a hit count and an optional source TM name. CompactSave and CompactLoad pack these
 * values behind a flag byte. GetText1 and GetText2 return the source range and the target as
 * segments.
 */
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.Common
{
	/// <summary>
	/// LSC == Language Support for Client
	/// </summary>
	[Serializable()]
	public class LSCHit : ITextPairProvider, ICompactSerializer
	{
		public RangeInfo RangeInSource;
		public String Target;
		public double TargetConfidence;
		public Int32 HitCount;
		/// <summary>
		/// LookupSegment is left out of binary serialization and of CompactSave, so a loaded hit
		/// has none, and GetText1 and Description then return empty text.
		/// </summary>
		[NonSerialized]
		public Segment LookupSegment = null;
		public String SourceTM;

		public void CompactSave(ByteBuffer buf)
		{
			// Flag bits: 1 = Target present, 2 = skip region follows (always set here), 4 =
			// non-empty SourceTM inside that region.
			byte b = 0;
			if (RangeInSource == null) throw new Exception("LSCHit.RangeInSource is expected not to be null in CompactSave.");
			if (Target != null) b++;
			b += 2;
			if (!string.IsNullOrEmpty(SourceTM)) b += 4;

			buf.WriteByte(b);
			if (Target != null) buf.WriteString(Target);
			// Confidence is kept to four decimals by truncation: 0.87659 is written as 8765 and
			// loaded as 0.8765.
			buf.Write2ByteUint((ushort)Math.Truncate(TargetConfidence * 10000));
			buf.Write2ByteUint(RangeInSource.Start);
			buf.Write2ByteUint(RangeInSource.Length);
			buf.Write2ByteUint(HitCount);
			int skipRegionPosition = buf.StartSkipBytesRegion();
			if (!string.IsNullOrEmpty(SourceTM)) buf.WriteString(SourceTM);
			buf.EndSkipBytesRegion(skipRegionPosition);
		}
		public void CompactLoad(ByteBuffer buf)
		{
			byte b = buf.ReadByte();
			if ((b & 1) > 0) Target = buf.ReadString();
			else Target = null;
			TargetConfidence = buf.Read2ByteUint() / 10000.0;
			RangeInSource = new RangeInfo(buf.Read2ByteUint(), buf.Read2ByteUint());
			HitCount = buf.Read2ByteUint();
			// Data without bit 2 has no skip region, so reading stops after HitCount.
			if ((b & 2) > 0)
			{
				int endPosition = buf.GetSkipRegionEndPosition();
				if ((b & 4) > 0) SourceTM = buf.ReadString();
				buf.SkipToEndOfSkipRegion(endPosition);
			}
		}

		public LSCHit()
		{
		}

		public LSCHit(int start, int length, int hitCount)
		{
			RangeInSource = new RangeInfo(start, length);
			HitCount = hitCount;
		}

		public Segment GetText1
		{
			get
			{
				string retval = "";
				if (LookupSegment != null
					&& LookupSegment.Text != null)
				{
					// The range must lie inside the lookup text, or Substring throws.
					retval = LookupSegment.Text.Substring(
						this.RangeInSource.Start, this.RangeInSource.Length);
				}
				return Segment.CreateSegmentWithText(retval);
			}
		}
		public Segment GetText2
		{
			get
			{
				string s = "";
				if (Target != null)
				{
					s = this.Target;
				}
				return Segment.CreateSegmentWithText(s);
			}
		}
		public string Description
		{
			get
			{
				if (LookupSegment == null || LookupSegment.Text == null) return "";
				return LookupSegment.Text.Substring(
					RangeInSource.Start, RangeInSource.Length);
			}
		}
	}
}
