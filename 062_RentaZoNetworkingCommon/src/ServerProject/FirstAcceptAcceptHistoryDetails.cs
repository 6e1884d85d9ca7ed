/*
 * Records a FirstAcceptAccept history entry that holds a role id as a ushort. CompactSave writes
 * an empty flag set and then the id as a two-byte unsigned number. The ByteBuffer constructor
 * falls back to role 1000 when the buffer holds nothing more, and otherwise reads the flag set and
 * the two bytes in that order.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class FirstAcceptAcceptHistoryDetails : DocumentHistoryDetailsBase
  {
    private ushort roleId;

    public FirstAcceptAcceptHistoryDetails(ushort roleId)
    {
      this.roleId = roleId;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.FirstAcceptAccept;
      }
    }

    public ushort RoleId
    {
      get
      {
        return this.roleId;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      buf.WriteNByteUint(2, (uint) this.roleId);
    }

    public FirstAcceptAcceptHistoryDetails(ByteBuffer buf)
    {
      // If the buffer is already at its end, no details are present for this entry; the role falls
      // back to 1000 and the helper is never created, so nothing is read.
      if (buf.EndReached)
      {
        this.roleId = 1000;
      }
      else
      {
        CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
        // Reads exactly the two bytes written by WriteNByteUint(2, ...), so the cast back to
        // ushort loses nothing.
        uint num = buf.ReadNByteUint(2);
        this.roleId = (ushort) num;
        serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
      }
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchFirstAcceptAcceptHistoryDetails(this);
    }
  }
}
