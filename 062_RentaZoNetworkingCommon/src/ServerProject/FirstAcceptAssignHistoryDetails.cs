/*
 * Records a FirstAcceptAssign history entry: the GUIDs of the users assigned and a role id.
 * CompactSave writes the flag set, then the GUID array, then the role id as two bytes inside a
 * skip region. The ByteBuffer constructor reads the array and then checks for the region: if it is
 * present the role id is read from it, and if not the role falls back to 1000. Anything added
 * later should go inside the region, after the role id, to keep this layout.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class FirstAcceptAssignHistoryDetails : DocumentHistoryDetailsBase
  {
    private ushort roleId;
    private System.Guid[] userGuids;

    public FirstAcceptAssignHistoryDetails(ushort roleId, System.Guid[] userGuids)
    {
      this.roleId = roleId;
      this.userGuids = userGuids;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.FirstAcceptAssign;
      }
    }

    public ushort RoleId
    {
      get
      {
        return this.roleId;
      }
    }

    public System.Guid[] UserGuids
    {
      get
      {
        return this.userGuids;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      // The second helper argument is true here, where a skip region is written below; in these
      // files, the helpers that write no region pass false.
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, true, false);
      serializationHelper.SaveFlags();
      // The array sits outside the region, so it has to be read first, before the reader checks
      // for the region.
      buf.CompactSaveArray((System.Collections.Generic.IList<System.Guid>) this.userGuids);
      serializationHelper.StartSkipBytesRegion();
      buf.WriteNByteUint(2, (uint) this.roleId);
      serializationHelper.EndSkipBytesRegion();
    }

    public FirstAcceptAssignHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      this.userGuids = buf.CreateAndCompactLoadArrayGuid();
      // GetSkipBytes decides whether the region is there; when it is false, nothing more is read
      // and the role becomes 1000.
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
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchFirstAcceptAssignHistoryDetails(this);
    }
  }
}
