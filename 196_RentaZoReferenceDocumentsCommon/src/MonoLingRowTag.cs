/*
 * Holds the per-row metadata of a monolingual document row and converts it to and from a compact
 * binary form. The metadata is a row GUID, comment, context ID, user name, a range of structural
 * tag labels, and leading and trailing whitespace. CompactSave writes a flag word recording which
 * optional values are present, then the values in a fixed order, and the ByteBuffer constructor
 * reads them back in that same order, so both must change together. ContextID and UserName sit in
 * a skip-bytes region at the end, which a reader can pass over as a block. SerializeRowTag wraps
 * CompactSave into a byte array, and Clone rebuilds a tag with the same RowID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


using RentaZo.CoreStructures;
using RentaZo.Common;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
  /// <summary>
  /// Describes a row that belongs to a MonoLingDocument
  /// </summary>
  public class MonoLingRowTag : RowTagBase, ICompactSerializable
  {
    /// <summary>
    /// Bit numbers in the flag word written by CompactSave and tested by the ByteBuffer
    /// constructor; they are part of the stored format, so existing numbers must not change.
    /// </summary>
    private const int Flag_Comment = 1;
    private const int Flag_StWhitespaces = 2;
    private const int Flag_EndWhitespaces = 3;
    private const int Flag_EmptyLabels = 4;
    private const int Flag_MulticolumnLabels = 5;
    private const int Flag_ContextID = 6;
    private const int Flag_UserName = 7;

    public readonly Guid RowID;
    public readonly string ContextID;

    /// <summary>
    /// Creates a tag for a new row with a freshly generated RowID.
    /// </summary>
    public MonoLingRowTag(
      string comment, string contextID,
      DateTime lastChanged, string userName,
      int firstTagLabel, int lastTagLabel,
      FormattedString stWhitespaces, FormattedString endWhitespaces)
      : this(Guid.NewGuid(),
      comment, contextID, lastChanged, userName,
      firstTagLabel, lastTagLabel,
      stWhitespaces, endWhitespaces) {; }

    public string Comment = "";
    public readonly int FirstStructuralTagLabel;
    public readonly int LastStructuralTagLabel;
    public FormattedString StartingWhitespaces;
    public FormattedString EndingWhitespaces;

    /// <summary>
    /// With both labels at -1 this yields an empty sequence.
    /// </summary>
    public IEnumerable<Int32> StructuralTagLabels => FirstStructuralTagLabel == -1 ? Enumerable.Empty<Int32>() : Enumerable.Range(FirstStructuralTagLabel, LastStructuralTagLabel - FirstStructuralTagLabel + 1);

    public MonoLingRowTag(
      Guid rowID, string comment, string contextID, 
      DateTime lastChanged, string userName, 
      int firstTagLabel, int lastTagLabel, 
      FormattedString stWhitespaces, FormattedString endWhitespaces)
    {
      // The labels describe a range: either both are -1, meaning no labels, or both are 0 or
      // greater. Mixed values or values below -1 are rejected before any field is set.
      if (firstTagLabel == -1 && lastTagLabel != -1)
      {
        throw new ArgumentException("Either both first and last structural labels are -1, or both must be 0 or greater");
      }
      if (firstTagLabel != -1 && lastTagLabel == -1)
      {
        throw new ArgumentException("Either both first and last structural labels are -1, or both must be 0 or greater");
      }
      if (firstTagLabel < -1 || lastTagLabel < -1)
      {
        throw new ArgumentException("Structural labels must be -1, or zero or greater.");
      }

      this.RowID = rowID;
      // A null comment or user name is stored as an empty string.
      this.Comment = (comment == null) ? "" : comment;
      this.ContextID = contextID;
      this.LastChanged = lastChanged;
      this.UserName = (userName == null) ? "" : userName;
      this.FirstStructuralTagLabel = firstTagLabel;
      this.LastStructuralTagLabel = lastTagLabel;
      this.StartingWhitespaces = stWhitespaces;
      this.EndingWhitespaces = endWhitespaces;      
    }

    /// <summary>
    /// Serialize as binary
    /// </summary>
    /// <returns></returns>
    public byte[] SerializeRowTag()
    {
      // Returns null instead of throwing when memory runs out, so callers must check the result
      // before use.
      try
      {
        ByteBuffer buf = new ByteBuffer(84975);

        CompactSave(buf);
        byte[] result = buf.GetRawBufferCopy();
        return result;
      }
      catch (OutOfMemoryException)
      {
        return null;
      }
    }

    public MonoLingRowTag Clone()
    {
      // The copy keeps the same RowID, so it identifies the same row; the whitespace objects are
      // passed on as they are.
      MonoLingRowTag ret = new MonoLingRowTag(
          this.RowID,
          this.Comment,
          this.ContextID,
          this.LastChanged,
          this.UserName,
          this.FirstStructuralTagLabel,
          this.LastStructuralTagLabel,
          this.StartingWhitespaces,
          this.EndingWhitespaces);

      return ret;
    }


    public override void CompactSave(ByteBuffer buf)
    {
      var csHelper = new CompactSerializationHelper(buf, true, false);

      if (Comment != null) csHelper.SetFlag(Flag_Comment);
      if (!FormattedString.Equals(StartingWhitespaces, null)) csHelper.SetFlag(Flag_StWhitespaces);
      if (!FormattedString.Equals(EndingWhitespaces, null)) csHelper.SetFlag(Flag_EndWhitespaces);
      // Labels are stored as few numbers as possible. For example, (-1,-1) sets Flag_EmptyLabels
      // and writes nothing, (3,3) writes only 3 and the reader copies it into the last label, and
      // (2,5) sets Flag_MulticolumnLabels and writes 2 then 5.
      if (FirstStructuralTagLabel == -1) csHelper.SetFlag(Flag_EmptyLabels);
      if (FirstStructuralTagLabel != LastStructuralTagLabel) csHelper.SetFlag(Flag_MulticolumnLabels);
      if (ContextID != null) csHelper.SetFlag(Flag_ContextID);
      // An empty user name is neither flagged nor written.
      if (!String.IsNullOrEmpty(UserName)) csHelper.SetFlag(Flag_UserName);

      // Flags must be saved before any value, because the reader loads them first to decide which
      // values follow.
      csHelper.SaveFlags();

      // RowID is written unconditionally, directly after the flags.
      buf.WriteGUID(RowID);

      if (Comment != null) buf.WriteString(Comment);

      if (FirstStructuralTagLabel != -1) buf.WriteCompactNumber(FirstStructuralTagLabel); //min -1
      if (FirstStructuralTagLabel != LastStructuralTagLabel) buf.WriteCompactNumber(LastStructuralTagLabel);

      if (!FormattedString.Equals(StartingWhitespaces, null)) StartingWhitespaces.CompactSave(buf);
      if (!FormattedString.Equals(EndingWhitespaces, null)) EndingWhitespaces.CompactSave(buf);

      // ContextID and UserName go into the skip-bytes region. A reader that finds this region
      // reads what its flags announce and then jumps to the region's end, past any bytes it does
      // not know.
      csHelper.StartSkipBytesRegion();
      if (ContextID != null) buf.WriteString(ContextID);
      if (!String.IsNullOrEmpty(UserName)) buf.WriteString(UserName);
      
      csHelper.EndSkipBytesRegion();

      //Do not save the modification time of the tag.
    }


    /// <summary>
    /// Deserialize binary
    /// </summary>
    public MonoLingRowTag(ByteBuffer buf)
    {
      // Reads the flag word first; every read below must match the order of writes in CompactSave.
      var csHelper = new CompactSerializationHelper(buf);

      RowID = buf.ReadGUID();
      // Without the flag, Comment keeps its initializer value, the empty string.
      if (csHelper.IsFlagSet(Flag_Comment)) Comment = buf.ReadString();

      if (csHelper.IsFlagSet(Flag_EmptyLabels))
      {
        FirstStructuralTagLabel = -1;
        LastStructuralTagLabel = -1;
      }
      else
      {
        FirstStructuralTagLabel = buf.ReadCompactNumber();
      }

      if (csHelper.IsFlagSet(Flag_MulticolumnLabels))
      {
        LastStructuralTagLabel = buf.ReadCompactNumber();
      } 
      else
      {
        LastStructuralTagLabel = FirstStructuralTagLabel;
      }

      if (csHelper.IsFlagSet(Flag_StWhitespaces)) StartingWhitespaces = new FormattedString(buf);
      if (csHelper.IsFlagSet(Flag_EndWhitespaces)) EndingWhitespaces = new FormattedString(buf);

      // ContextID and UserName are read only when the skip-bytes region is present; otherwise
      // ContextID stays null.
      if (csHelper.GetSkipBytes())
      {
        if (csHelper.IsFlagSet(Flag_ContextID)) ContextID = buf.ReadString();
        if (csHelper.IsFlagSet(Flag_UserName)) UserName = buf.ReadString();

        // Moves past any bytes left in the region, so data written after UserName does not disturb
        // what is read next.
        csHelper.SkipToEndOfSkipRegion();
      }
    }
  }
}
