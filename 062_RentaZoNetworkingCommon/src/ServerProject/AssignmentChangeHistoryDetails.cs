using System;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  /// <summary>
  /// Records that a role of a document was assigned to another user (or unassigned), with the deadline.
  /// </summary>
  public class AssignmentChangeHistoryDetails : DocumentHistoryDetailsBase
  {
    public AssignmentChangeHistoryDetails(ushort roleId, Guid? newUserGuid, DateTime? deadline)
    {
      RoleId = roleId;
      NewUserGuid = newUserGuid;
      Deadline = deadline;
    }

    public ushort RoleId { get; }
    /// <summary>Null when the role was unassigned.</summary>
    public Guid? NewUserGuid { get; }
    public DateTime? Deadline { get; }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.AssignmentChange;

    public override void CompactSave(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      buf.WriteCompactNumber(RoleId);
      buf.WriteByte((byte)((NewUserGuid.HasValue ? 1 : 0) | (Deadline.HasValue ? 2 : 0)));
      if (NewUserGuid.HasValue) buf.WriteGUID(NewUserGuid.Value);
      if (Deadline.HasValue) buf.WriteDateTime(Deadline.Value);
    }

    public AssignmentChangeHistoryDetails(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf);
      RoleId = (ushort)buf.ReadCompactNumber();
      byte has = buf.ReadByte();
      if ((has & 1) != 0) NewUserGuid = buf.ReadGUID();
      if ((has & 2) != 0) Deadline = buf.ReadDateTime();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable() => new ArchAssignmentChangeHistoryDetails(this);
  }
}
