/*
 * A segment match for a terminology entry, adding a concept id, comment, status, the position and
 * length of the hit in the source segment, and a source hash. Its binary block follows the base
 * block. It holds a flag block for the three strings, then those strings when non-empty, then
 * position, length and hash, which are always written.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	public class EmbeddedTerminologyMatch : EmbeddedSegmentMatch
	{
		public readonly string ConceptId;
		public readonly string Comment;
		public readonly string Status;

		public readonly CharIndex PositionInSrcSeg;
		public readonly Int32 LengthInSrcSeg;

		public readonly Int32 CorrespondingRowsSourceHash;

		/// <summary>
		/// Status is never null, since both constructors fall back to an empty string. The
		/// comparison ignores case, so "Forbidden" also counts.
		/// </summary>
		public bool IsForbidden { get { return Status.ToLowerInvariant() == "forbidden"; } }

		public EmbeddedTerminologyMatch(Segment source, Segment target, string origin, string conceptId, string comment,
			CharIndex posInSrc, Int32 lengthInSrc, Int32 correspondingRowsSourceHash, string status)
			: base(source, target, origin)
		{
			ConceptId = conceptId ?? "";
			Comment = comment ?? "";
			PositionInSrcSeg = posInSrc;
			LengthInSrcSeg = lengthInSrc;
			Status = status ?? "";
			CorrespondingRowsSourceHash = correspondingRowsSourceHash;
		}

		/// <summary>
		/// Returns a copy that differs only in the hash. It carries no custom attributes, because
		/// this constructor passes none to the base.
		/// </summary>
		public EmbeddedSegmentMatch WithSourceHash(Int32 correspondingRowsSourceHash)
		{
			return new EmbeddedTerminologyMatch(Source, Target, Origin, ConceptId, Comment, PositionInSrcSeg, LengthInSrcSeg, correspondingRowsSourceHash, Status);
		}
	
		/// <summary>
		/// Serializing to binary format.
		/// </summary>
		/// <param name="buf">The byte buffer receiving the serialized object.</param>
		public override void CompactSave(ByteBuffer buf)
		{
			base.CompactSave(buf);

			var h = new CompactSerializationHelper(buf, false, false);
			if (!String.IsNullOrEmpty(ConceptId)) h.SetFlag(1);
			if (!String.IsNullOrEmpty(Comment)) h.SetFlag(2);
			if (!String.IsNullOrEmpty(Status)) h.SetFlag(3);
			h.SaveFlags();

			if (!String.IsNullOrEmpty(ConceptId)) buf.WriteString(ConceptId);
			if (!String.IsNullOrEmpty(Comment)) buf.WriteString(Comment);
			if (!String.IsNullOrEmpty(Status)) buf.WriteString(Status);
			// Position and length are raised by one before writing and lowered by one on load. For
			// example, a position of -1 is written as 0 and read back as -1, and 4 is written as
			// 5.
			buf.WriteCompactNumber(PositionInSrcSeg.Value + 1);
			buf.WriteCompactNumber(LengthInSrcSeg + 1);
			buf.WriteInt(CorrespondingRowsSourceHash);
		}

		public EmbeddedTerminologyMatch(ByteBuffer buf) : base(buf)
		{
			var h = new CompactSerializationHelper(buf);
			if (h.IsFlagSet(1)) ConceptId = buf.ReadString(); else ConceptId = "";
			if (h.IsFlagSet(2)) Comment = buf.ReadString(); else Comment = "";
			if (h.IsFlagSet(3)) Status = buf.ReadString(); else Status = "";
			PositionInSrcSeg = (CharIndex)(buf.ReadCompactNumber() - 1);
			LengthInSrcSeg = buf.ReadCompactNumber() - 1;
			CorrespondingRowsSourceHash = buf.ReadInt();

			if (h.GetSkipBytes()) h.SkipToEndOfSkipRegion();
		}
	}
}
