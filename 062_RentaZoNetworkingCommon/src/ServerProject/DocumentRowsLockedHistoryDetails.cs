/*
 * Stores which of nine row-locking options were chosen for a DocumentRowsLocked history entry,
 * each as one boolean. CompactSave packs every true option as a numbered flag, 1 to 9, through a
 * CompactSerializationHelper and then writes the flag set. The ByteBuffer constructor reads the
 * same numbers back into the same fields, so each number must mean the same option on both sides.
 * ConvertToPersistable passes the object to ArchDocumentRowsLockedHistoryDetails to build the
 * stored form.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class DocumentRowsLockedHistoryDetails : DocumentHistoryDetailsBase
  {
    /// <summary>
    /// The nine fields take flag numbers 1 to 9 in their declaration order, in both CompactSave and
    /// the ByteBuffer constructor; reordering or inserting a field means renumbering both places
    /// the same way.
    /// </summary>
    private bool lockSegments;
    private bool lockAllRows;
    private bool lockConfirmed;
    private bool lockReviewer1Confirmed;
    private bool lockProofread;
    private bool lockPreTranslated;
    private bool lockRepetitions;
    private bool lockNonRepetitions;
    private bool lockRowsInDifferentLang;

    /// <summary>
    /// Arguments follow the field order one to one; swapping two adjacent bool arguments at a call
    /// site compiles without error but records the wrong options.
    /// </summary>
    public DocumentRowsLockedHistoryDetails(
      bool lockSegments,
      bool lockAllRows,
      bool lockConfirmed,
      bool lockReviewer1Confirmed,
      bool lockProofread,
      bool lockPreTranslated,
      bool lockRepetitions,
      bool lockNonRepetitions,
      bool lockRowsInDifferentLang)
    {
      this.lockSegments = lockSegments;
      this.lockAllRows = lockAllRows;
      this.lockConfirmed = lockConfirmed;
      this.lockReviewer1Confirmed = lockReviewer1Confirmed;
      this.lockProofread = lockProofread;
      this.lockPreTranslated = lockPreTranslated;
      this.lockRepetitions = lockRepetitions;
      this.lockNonRepetitions = lockNonRepetitions;
      this.lockRowsInDifferentLang = lockRowsInDifferentLang;
    }

    /// <summary>
    /// Fixed per class, so the entry type always comes from the concrete class and never from the
    /// stored bytes.
    /// </summary>
    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.DocumentRowsLocked;
      }
    }

    /// <summary>
    /// These properties read and write the fields directly, so a value set after construction is
    /// what CompactSave later writes.
    /// </summary>
    public bool LockSegments
    {
      get
      {
        return this.lockSegments;
      }
      set
      {
        this.lockSegments = value;
      }
    }

    public bool LockAllRows
    {
      get
      {
        return this.lockAllRows;
      }
      set
      {
        this.lockAllRows = value;
      }
    }

    public bool LockConfirmed
    {
      get
      {
        return this.lockConfirmed;
      }
      set
      {
        this.lockConfirmed = value;
      }
    }

    public bool LockReviewer1Confirmed
    {
      get
      {
        return this.lockReviewer1Confirmed;
      }
      set
      {
        this.lockReviewer1Confirmed = value;
      }
    }

    public bool LockProofread
    {
      get
      {
        return this.lockProofread;
      }
      set
      {
        this.lockProofread = value;
      }
    }

    public bool LockPreTranslated
    {
      get
      {
        return this.lockPreTranslated;
      }
      set
      {
        this.lockPreTranslated = value;
      }
    }

    public bool LockRepetitions
    {
      get
      {
        return this.lockRepetitions;
      }
      set
      {
        this.lockRepetitions = value;
      }
    }

    public bool LockNonRepetitions
    {
      get
      {
        return this.lockNonRepetitions;
      }
      set
      {
        this.lockNonRepetitions = value;
      }
    }

    public bool LockRowsInDifferentLang
    {
      get
      {
        return this.lockRowsInDifferentLang;
      }
      set
      {
        this.lockRowsInDifferentLang = value;
      }
    }

    /// <summary>
    /// Only options that are true set a flag, and a false option simply leaves its number unset.
    /// For example, with lockAllRows and lockRepetitions true and the rest false, flags 2 and 7 are
    /// set and no others. With every option false, the flag set is written empty.
    /// </summary>
    public override void CompactSave(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);
      if (this.lockSegments)
        serializationHelper.SetFlag(1);
      if (this.lockAllRows)
        serializationHelper.SetFlag(2);
      if (this.lockConfirmed)
        serializationHelper.SetFlag(3);
      if (this.lockReviewer1Confirmed)
        serializationHelper.SetFlag(4);
      if (this.lockProofread)
        serializationHelper.SetFlag(5);
      if (this.lockPreTranslated)
        serializationHelper.SetFlag(6);
      if (this.lockRepetitions)
        serializationHelper.SetFlag(7);
      if (this.lockNonRepetitions)
        serializationHelper.SetFlag(8);
      if (this.lockRowsInDifferentLang)
        serializationHelper.SetFlag(9);
      // The flags are written in one step here, after all nine options have been checked.
      serializationHelper.SaveFlags();
    }

    /// <summary>
    /// Rebuilds the object from bytes written by CompactSave, testing the same nine flag numbers; a
    /// number that was not set reads back as false.
    /// </summary>
    public DocumentRowsLockedHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      this.lockSegments = serializationHelper.IsFlagSet(1);
      this.lockAllRows = serializationHelper.IsFlagSet(2);
      this.lockConfirmed = serializationHelper.IsFlagSet(3);
      this.lockReviewer1Confirmed = serializationHelper.IsFlagSet(4);
      this.lockProofread = serializationHelper.IsFlagSet(5);
      this.lockPreTranslated = serializationHelper.IsFlagSet(6);
      this.lockRepetitions = serializationHelper.IsFlagSet(7);
      this.lockNonRepetitions = serializationHelper.IsFlagSet(8);
      this.lockRowsInDifferentLang = serializationHelper.IsFlagSet(9);
      // Passes over whatever remains of this entry's region, so reading continues after the data
      // that belongs to it.
      serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    /// <summary>
    /// The persistable form is built from this object, so it is based on the current property
    /// values.
    /// </summary>
    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchDocumentRowsLockedHistoryDetails(this);
    }
  }
}
