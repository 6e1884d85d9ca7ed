/*
 * Records a FirstAcceptDecline history entry with a role id and a firstAcceptFailed boolean. The
 * boolean travels as flag 1 of the flag set. The role id is written after the flags as two bytes
 * inside a skip region. On reading, the flag is tested first, and the role id is read only if the
 * skip region is present; otherwise it falls back to 1000. Both sides must keep this order of
 * flags first and region second.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class FirstAcceptDeclineHistoryDetails : DocumentHistoryDetailsBase
  {
    private ushort roleId;
    private bool firstAcceptFailed;

    public FirstAcceptDeclineHistoryDetails(ushort roleId, bool firstAcceptFailed)
    {
      this.roleId = roleId;
      this.firstAcceptFailed = firstAcceptFailed;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.FirstAcceptDecline;
      }
    }

    public ushort RoleId
    {
      get
      {
        return this.roleId;
      }
    }

    public bool FirstAcceptFailed
    {
      get
      {
        return this.firstAcceptFailed;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      // The second argument is true because a skip region follows below, matching the other files
      // here that write a region.
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, true, false);
      if (this.firstAcceptFailed)
        serializationHelper.SetFlag(1);
      serializationHelper.SaveFlags();
      serializationHelper.StartSkipBytesRegion();
      // The role id is the only value inside the region, written as two bytes that
      // ReadNByteUint(2) reads back whole.
      buf.WriteNByteUint(2, (uint) this.roleId);
      serializationHelper.EndSkipBytesRegion();
    }

    public FirstAcceptDeclineHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      // The flag is read before the region check, in the same order that CompactSave wrote the
      // flags before the region.
      this.firstAcceptFailed = serializationHelper.IsFlagSet(1);
      // Without a region, the role falls back to 1000 and the region is not skipped, because there
      // is none.
      if (serializationHelper.GetSkipBytes())
      {
        uint num = buf.ReadNByteUint(2);
        this.roleId = (ushort) num;
        serializationHelper.SkipToEndOfSkipRegion();
      }
      else
        this.roleId = 1000;
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchFirstAcceptDeclineHistoryDetails(this);
    }
  }
}
