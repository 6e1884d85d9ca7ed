using System;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  /// <summary>
  /// Records that a role of a document was handed to a subvendor group, with the deadline.
  /// </summary>
  public class SubvendorAssignHistoryDetails : DocumentHistoryDetailsBase
  {
    public SubvendorAssignHistoryDetails(ushort roleId, Guid subVendorGroupGuid, DateTime deadline)
    {
      RoleId = roleId;
      SubVendorGroupGuid = subVendorGroupGuid;
      Deadline = deadline;
    }

    public ushort RoleId { get; }
    public Guid SubVendorGroupGuid { get; }
    public DateTime Deadline { get; }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.SubvendorAssign;

    public override void CompactSave(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      buf.WriteCompactNumber(RoleId);
      buf.WriteGUID(SubVendorGroupGuid);
      buf.WriteDateTime(Deadline);
    }

    public SubvendorAssignHistoryDetails(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf);
      RoleId = (ushort)buf.ReadCompactNumber();
      SubVendorGroupGuid = buf.ReadGUID();
      Deadline = buf.ReadDateTime();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable() => new ArchSubvendorAssignHistoryDetails(this);
  }
}
