/*
 * A segment match with no fields beyond the shared match data. Saving still writes an empty flag
 * block after the base data, and loading reads it back, keeping both sides aligned.
 */
using System.Collections.Generic;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	public class EmbeddedMTMatch : EmbeddedSegmentMatch
	{
		public EmbeddedMTMatch(Segment source, Segment target, string origin, IEnumerable<KeyValuePair<string, string>> customAttributes = null)
			: base(source, target, origin, customAttributes)
		{
		}

		public override void CompactSave(ByteBuffer buf)
		{
			base.CompactSave(buf);

			var h = new CompactSerializationHelper(buf, false, false);
			h.SaveFlags();
		}

		public EmbeddedMTMatch(ByteBuffer buf) : base(buf)
		{
			var h = new CompactSerializationHelper(buf);
			if (h.GetSkipBytes()) h.SkipToEndOfSkipRegion();
		}
	}
}
