/*
 * Records a GroupSourcingAssign history entry: the GUIDs of the users assigned and a role id.
 * CompactSave writes an empty flag set, then the GUID array, then the role id as two bytes inside
 * a skip region. The ByteBuffer constructor reads the array first and then takes the role id from
 * the region if one is present, otherwise falling back to 1000. The layout and the defaulting are
 * the same as for FirstAcceptAssign.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;
using System;

namespace RentaZo.Networking.Common.ServerProject
{
  public class GroupSourcingAssignHistoryDetails : DocumentHistoryDetailsBase
  {
    private ushort roleId;
    private Guid[] userGuids;

    public GroupSourcingAssignHistoryDetails(ushort roleId, Guid[] userGuids)
    {
      this.roleId = roleId;
      this.userGuids = userGuids;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.GroupSourcingAssign;
      }
    }

    public ushort RoleId
    {
      get
      {
        return this.roleId;
      }
    }

    public Guid[] UserGuids
    {
      get
      {
        return this.userGuids;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      // The second argument is true because this method writes a skip region; where no region is
      // written, false is passed.
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, true, false);
      serializationHelper.SaveFlags();
      // The array comes before the region and has no fallback, so the reader always reads it
      // first.
      buf.CompactSaveArray((System.Collections.Generic.IList<Guid>) this.userGuids);
      serializationHelper.StartSkipBytesRegion();
      buf.WriteNByteUint(2, (uint) this.roleId);
      serializationHelper.EndSkipBytesRegion();
    }

    public GroupSourcingAssignHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      this.userGuids = buf.CreateAndCompactLoadArrayGuid();
      // When GetSkipBytes reports no region, the role id is set to 1000 instead and nothing
      // further is read for this entry.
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
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchGroupSourcingAssignHistoryDetails(this);
    }
  }
}
