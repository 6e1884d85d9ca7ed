using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.Common
{
  /// <summary>
  /// Describes a single row in a reference document.
  /// </summary>
  public class DocumentRow : ICompactSerializable
	{
    /// <summary>
    /// Bit flags in the header record which optional segment blocks follow, so the reader knows
    /// what to read back.
    /// </summary>
    private const int Flag_SegmentData_Source = 1;
    private const int Flag_SegmentData_Target = 2;

    /// <summary>
    /// The unique ID of this row within the reference document. 0 means the row is invalid.
    /// </summary>
    public readonly uint RowIdx;
    /// <summary>
    /// The source segment on this row, or null if there isn't one.
    /// </summary>
    public readonly Segment SourceSegment;
    /// <summary>
    /// The modification time of the source segment.
    /// </summary>
    public readonly DateTime SourceSegModifTime;
    /// <summary>
    /// The user who last modified the source segment.
    /// </summary>
    public readonly string SourceSegModifUser;
    /// <summary>
    /// The target segment on this row, or null if there isn't one.
    /// </summary>
    public readonly Segment TargetSegment;
    /// <summary>
    /// The modification time of the target segment.
    /// </summary>
    public readonly DateTime TargetSegModifTime;
    /// <summary>
    /// The user who last modified the target segment.
    /// </summary>
    public readonly string TargetSegModifUser;
    /// <summary>
    /// Binary data associated with the row.
    /// </summary>
    public readonly byte[] Tag;
    /// <summary>
    /// The modification time of the tag.
    /// </summary>
    public readonly DateTime TagModifTime;
    /// <summary>
    /// The user who last modified the tag.
    /// </summary>
    public readonly string TagModifUser;

    /// <summary>
    /// Both segments are reduced to their final markup, or null when empty, so empty segments are
    /// never stored or serialized.
    /// </summary>
    private DocumentRow(Segment sourceSegment, Segment targetSegment)
    {
      //Save only segments that are not empty.
      //We don't care about segments that have an empty string markup or manually overridden match rate.
      SourceSegment = sourceSegment.GetFinalSegmentMarkupOrNull();
      TargetSegment = targetSegment.GetFinalSegmentMarkupOrNull();
    }

    /// <summary>
    /// Constructor to create a new instance. The modification time is unknown.
    /// </summary>
    public DocumentRow(uint rowId, Segment sourceSegment, Segment targetSegment, byte[] tag)
      : this(sourceSegment, targetSegment)
    {
      RowIdx = rowId;
      Tag = tag;
      SourceSegModifTime = DateTime.MinValue;
      SourceSegModifUser = null;
      TargetSegModifTime = DateTime.MinValue;
      TargetSegModifUser = null;
      TagModifTime = DateTime.MinValue;
      TagModifUser = null;
    }

    //For corpus
    public DocumentRow(uint rowId, Segment sourceSegment, Segment targetSegment, byte[] tag,
      string modifUser, DateTime modifDate)
      : this(sourceSegment, targetSegment)
    {
      // MinValue is the marker for an unknown time, so a known corpus time may not use it.
      if (modifDate == DateTime.MinValue)
      {
        throw new ArgumentException("Modification time must not be DateTime.MinValue", "modifDate");
      }
      RowIdx = rowId;
      Tag = tag;
      SourceSegModifTime = modifDate;
      SourceSegModifUser = modifUser;
      TargetSegModifTime = modifDate;
      TargetSegModifUser = modifUser;
      TagModifTime = modifDate;
      TagModifUser = modifUser;
    }

    //For corpus
    public DocumentRow(uint rowId, 
      Segment sourceSegment, DateTime sourceSegModifTime, string sourceSegModifUser, 
      Segment targetSegment, DateTime targetSegModifTime, string targetSegModifUser,
      byte[] tag, DateTime tagModifTime, string tagModifUser)
      : this(sourceSegment, targetSegment)
    {
      RowIdx = rowId;
      Tag = tag;
      SourceSegModifTime = sourceSegModifTime;
      SourceSegModifUser = sourceSegModifUser;
      TargetSegModifTime = targetSegModifTime;
      TargetSegModifUser = targetSegModifUser;
      TagModifTime = tagModifTime;
      TagModifUser = tagModifUser;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="row"></param>
    public DocumentRow(DocumentRow row)
      : this(row.SourceSegment, row.TargetSegment)
    {
      RowIdx = row.RowIdx;
      Tag = row.Tag;
      SourceSegModifTime = row.SourceSegModifTime;
      SourceSegModifUser = row.SourceSegModifUser;
      TargetSegModifTime = row.TargetSegModifTime;
      TargetSegModifUser = row.TargetSegModifUser;
      TagModifTime = row.TagModifTime;
      TagModifUser = row.TagModifUser;
    }

    /// <summary>
    /// Write order is flags, row index, optional source block, optional target block, then the tag
    /// block; the deserialization constructor reads in the same order.
    /// </summary>
    public void CompactSave(ByteBuffer buf)
    {
      // Rows with tracked insertions or deletions are refused before any byte is written, so the
      // buffer is left untouched.
      throwExceptionIfTrackChangedDataFound();

      var csHelper = new CompactSerializationHelper(buf, false, false);

      if (SourceSegment != null) 
      {
        csHelper.SetFlag(Flag_SegmentData_Source);
      }
      if (TargetSegment != null)
      {
        csHelper.SetFlag(Flag_SegmentData_Target);
      }

      csHelper.SaveFlags();

      // The row index is written as a fixed 4-byte unsigned value.
      buf.WriteNByteUint(4, RowIdx); //4 bytes

      // Each segment block is its modification time followed by the segment itself; the modifying
      // user is never written.
      if (SourceSegment != null)
      {
        buf.WriteDateTime(SourceSegModifTime); //8 bytes
        SourceSegment.CompactSave(buf); //2+ bytes
      }

      if (TargetSegment != null)
      {
        buf.WriteDateTime(TargetSegModifTime); //8 bytes
        TargetSegment.CompactSave(buf); //2+ bytes
      }

      // The tag time is always written, and Tag must be non-null here because its Length is read.
      buf.WriteDateTime(TagModifTime); //8 bytes
      buf.WriteInt(Tag.Length); //4 bytes
      // The tag is stored with a 4-byte length prefix, so an empty array still costs 4 bytes after
      // the time.
      buf.Write(Tag); //binary data as is
    }


    /// <summary>
    /// Deserialization constructor
    /// </summary>
    public DocumentRow(ByteBuffer buf)
    {
      // The helper reads the flag header first, before the row index that follows it.
      var csHelper = new CompactSerializationHelper(buf);

      // The row index is read before the defaults are set, because it comes right after the flags
      // in the stream.
      this.RowIdx = buf.ReadNByteUint(4);

      //Defaults
      SourceSegment = null;
      // The modifying users are not in the binary form, so after loading they are always null.
      SourceSegModifTime = DateTime.MinValue;
      SourceSegModifUser = null;

      TargetSegment = null;
      TargetSegModifTime = DateTime.MinValue;
      TargetSegModifUser = null;

      Tag = null;
      TagModifTime = DateTime.MinValue;
      TagModifUser = null;

      if (csHelper.IsFlagSet(Flag_SegmentData_Source))
      {
        SourceSegModifTime = buf.ReadDateTime();
        SourceSegment = new Segment(buf);
      }

      if (csHelper.IsFlagSet(Flag_SegmentData_Target))
      {
        TargetSegModifTime = buf.ReadDateTime();
        TargetSegment = new Segment(buf);
      }

      // The check runs once both segments are loaded, so rows with tracked changes are rejected on
      // load as well as on save.
      throwExceptionIfTrackChangedDataFound();

      TagModifTime = buf.ReadDateTime();

      int tagLen = buf.ReadInt();
      Tag = buf.ReadBytes(tagLen);

      // Skip handling is kept so that streams holding a skip region can still be read, even though
      // CompactSave never writes one.
      if (csHelper.GetSkipBytes())
      {
        csHelper.SkipToEndOfSkipRegion();
      }
    }

		/// <summary>
		/// A null segment passes, since the null-conditional comparison yields false rather than
		/// throwing.
		/// </summary>
		private void throwExceptionIfTrackChangedDataFound()
		{
			if ( SourceSegment?.HasInsertionsOrDeletions == true )
			{
				throw new Exception( "Track changed data encoundtered in document row's source segment." );
			}
			if ( TargetSegment?.HasInsertionsOrDeletions == true )
			{
				throw new Exception( "Track changed data encoundtered in document row's target segment." );
			}
		}
	}

  /// <summary>
  /// Describes a range of modified rows in a reference document.
  /// </summary>
  public class StorageDiffRange : ICompactSerializable
  {
    /// <summary>
    /// These flags record whether each context hash array is present, which lets null and empty
    /// arrays be told apart on load.
    /// </summary>
    private const int SCXT = 1;
    private const int TCXT = 2;

    /// <summary>
    /// The index of the first row that was modified (added, updated or even deleted)
    /// </summary>
    public readonly uint First;
    /// <summary>
    /// The number of rows that were modified (added, updated, deleted)
    /// </summary>
    public readonly uint Length;

    /// <summary>
    /// The rows that replace the range from First to First+Length; there may be more or fewer of
    /// them than Length.
    /// </summary>
    public readonly DocumentRow[] NewRows;

    /// <summary>
    /// please note: the context hashes may be shorter than the NewRows array if some new segments were added. 
    /// in these cases, only those segments get assigned hashes that already existed before the edit.
    /// </summary>
    public readonly uint[] SrcContextHashes; public readonly uint[] TrgContextHashes;

    /// <summary>
    /// Context hashes of the rows just before and just after the range; zero when built with the
    /// short constructor.
    /// </summary>
    public readonly uint SrcCtxtHashPrev; public readonly uint TrgCtxtHashPrev;
    public readonly uint SrcCtxtHashNext; public readonly uint TrgCtxtHashNext;

    /// <summary>
    /// Without context data, both hash arrays are null and every neighbour hash is zero.
    /// </summary>
    public StorageDiffRange(uint first, uint length, DocumentRow[] newRows)
			: this( first, length, newRows, null, null, 0, 0, 0, 0 )
		{ }

    public StorageDiffRange(uint first, uint length, DocumentRow[] newRows, uint[] srcContextHashes, uint[] trgContextHashes, uint srcCtxtHashPrev, uint trgCtxtHashPrev, uint srcCtxtHashNext, uint trgCtxtHashNext)
    {
      First = first;
      Length = length;
      NewRows = newRows;
      SrcContextHashes = srcContextHashes;
      TrgContextHashes = trgContextHashes;
      SrcCtxtHashPrev = srcCtxtHashPrev;
      TrgCtxtHashPrev = trgCtxtHashPrev;
      SrcCtxtHashNext = srcCtxtHashNext;
      TrgCtxtHashNext = trgCtxtHashNext;
    }

    /// <summary>
    /// Layout is flags, First, Length, rows, optional source hashes, optional target hashes, then
    /// four neighbour hashes in fixed order.
    /// </summary>
    public void CompactSave(ByteBuffer buf)
    {
      var b = new CompactSerializationHelper(buf, false, false);

      if (SrcContextHashes != null) b.SetFlag(SCXT);
      if (TrgContextHashes != null) b.SetFlag(TCXT);

      b.SaveFlags();

      buf.WriteUint(First);
      buf.WriteUint(Length);

      buf.CompactSaveArray(NewRows);
      if (SrcContextHashes != null) buf.CompactSaveArray(SrcContextHashes);
      if (TrgContextHashes != null) buf.CompactSaveArray(TrgContextHashes);

      buf.WriteUint(SrcCtxtHashPrev);
      buf.WriteUint(TrgCtxtHashPrev);
      buf.WriteUint(SrcCtxtHashNext);
      buf.WriteUint(TrgCtxtHashNext);
    }

    /// <summary>
    /// deserialization constructor
    /// </summary>
    public StorageDiffRange(ByteBuffer buf)
    {
      var b = new CompactSerializationHelper(buf);

      First = buf.ReadUint();
      Length = buf.ReadUint();
      // Each row is read through DocumentRow's deserialization constructor, so rows with tracked
      // changes make this constructor throw.
      NewRows = buf.CreateAndCompactLoadArray(false, skipBytes: false, creatorFunc: rowBuf => new DocumentRow(rowBuf));

      if (b.IsFlagSet(SCXT)) SrcContextHashes = buf.CreateAndCompactLoadArrayUInt();
      if (b.IsFlagSet(TCXT)) TrgContextHashes = buf.CreateAndCompactLoadArrayUInt();

      SrcCtxtHashPrev = buf.ReadUint();
      TrgCtxtHashPrev = buf.ReadUint();
      SrcCtxtHashNext = buf.ReadUint();
      TrgCtxtHashNext = buf.ReadUint();

      // The skip region is only honoured if the stream was written with one; CompactSave here
      // never writes one.
      if (b.GetSkipBytes()) b.SkipToEndOfSkipRegion();
    }
  }
}
