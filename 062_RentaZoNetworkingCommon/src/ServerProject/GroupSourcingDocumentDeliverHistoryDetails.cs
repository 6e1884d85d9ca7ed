using System;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  /// <summary>
  /// Records a delivery by a member of a group-sourced role, and whether that completed the document.
  /// </summary>
  public class GroupSourcingDocumentDeliverHistoryDetails : DocumentHistoryDetailsBase
  {
    public GroupSourcingDocumentDeliverHistoryDetails(ushort roleId, bool documentComplete)
    {
      RoleId = roleId;
      DocumentComplete = documentComplete;
    }

    public ushort RoleId { get; }
    public bool DocumentComplete { get; }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.GroupSourcingDocumentDeliver;

    public override void CompactSave(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      buf.WriteCompactNumber(RoleId);
      buf.WriteByte((byte)(DocumentComplete ? 1 : 0));
    }

    public GroupSourcingDocumentDeliverHistoryDetails(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf);
      RoleId = (ushort)buf.ReadCompactNumber();
      DocumentComplete = buf.ReadByte() != 0;
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable() => new ArchGroupSourcingDocumentDeliverHistoryDetails(this);
  }
}
