/*
 * Holds one row's source segment, target segment and tag identifiers and moves them to and from a
 * ByteBuffer. The ByteBuffer constructor reads the fields in the same order that WriteToBuf writes
 * them, each with width 4.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Storage {

internal struct DocRowItem {
	public readonly uint SourceSegId;
	public readonly uint TargetSegId;
	public readonly uint TagId;

	public DocRowItem(uint sourceSegId, uint targetSegId, uint tagId) {
		SourceSegId = sourceSegId;
		TargetSegId = targetSegId;
		TagId       = tagId;
	}

	public DocRowItem(ByteBuffer bb) {
		SourceSegId = bb.ReadNByteUint(4);
		TargetSegId = bb.ReadNByteUint(4);
		TagId       = bb.ReadNByteUint(4);
	}

	public void WriteToBuf(ByteBuffer bb) {
		bb.WriteNByteUint(4, SourceSegId);
		bb.WriteNByteUint(4, TargetSegId);
		bb.WriteNByteUint(4, TagId);
	}
}
}
