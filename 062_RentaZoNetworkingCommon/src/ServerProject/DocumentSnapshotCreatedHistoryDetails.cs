/*
 * Records a DocumentSnapshotCreated history entry that carries one minor version number.
 * CompactSave writes an empty flag set followed by the number as a plain int, and the ByteBuffer
 * constructor reads them back in that order. The settable MinorVersion property lets the value
 * change after construction, before it is saved.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class DocumentSnapshotCreatedHistoryDetails : DocumentHistoryDetailsBase
  {
    private int minorVersion;

    public DocumentSnapshotCreatedHistoryDetails(int minorVersion)
    {
      this.minorVersion = minorVersion;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.DocumentSnapshotCreated;
      }
    }

    public int MinorVersion
    {
      get
      {
        return this.minorVersion;
      }
      set
      {
        this.minorVersion = value;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      // WriteInt here must stay paired with ReadInt in the ByteBuffer constructor; changing either
      // side to another encoding would shift every byte that follows.
      buf.WriteInt(this.minorVersion);
    }

    public DocumentSnapshotCreatedHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      // The helper above has already been created, matching CompactSave, where the flag set comes
      // before the int.
      this.minorVersion = buf.ReadInt();
      serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchDocumentSnapshotCreatedHistoryDetails(this);
    }
  }
}
