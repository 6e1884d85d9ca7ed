/*
 * Records a WorkingTMsDeleted history entry holding the names of the deleted items as a list of
 * strings. CompactSave writes an empty flag set followed by the names as a compact array. The
 * ByteBuffer constructor reads the array back and wraps it in a new List. The false argument must
 * be the same in the save and load calls.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
  public class WorkingTMsDeletedHistoryDetails : DocumentHistoryDetailsBase
  {
    /// <summary>
    /// The list passed to the constructor is stored as is, and DeletedTMNames returns that same
    /// list, so changes made through either are seen by the other.
    /// </summary>
    private List<string> deletedTMNames;

    public WorkingTMsDeletedHistoryDetails(List<string> deletedTMNames)
    {
      this.deletedTMNames = deletedTMNames;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.WorkingTMsDeleted;
      }
    }

    public List<string> DeletedTMNames
    {
      get
      {
        return this.deletedTMNames;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);
      serializationHelper.SaveFlags();
      // The false argument here is paired with CreateAndCompactLoadArrayString(false) in the
      // ByteBuffer constructor; changing it on only one side would make the two disagree on the
      // array encoding.
      buf.CompactSaveArray((IList<string>) this.deletedTMNames, false);
    }

    public WorkingTMsDeletedHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      // The loaded array is copied into a new List, so the field is a list owned by this object
      // rather than the array that was returned.
      this.deletedTMNames = new List<string>((IEnumerable<string>) buf.CreateAndCompactLoadArrayString(false));
      serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchWorkingTMsDeletedHistoryDetails(this);
    }
  }
}
