using System;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  /// <summary>
  /// Records that nobody took a role offered for first accept before its deadline.
  /// </summary>
  public class FirstAcceptFailedHistoryDetails : DocumentHistoryDetailsBase
  {
    public FirstAcceptFailedHistoryDetails(ushort roleId, DateTime deadline)
    {
      RoleId = roleId;
      Deadline = deadline;
    }

    public ushort RoleId { get; }
    public DateTime Deadline { get; }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.FirstAcceptFailed;

    public override void CompactSave(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      buf.WriteCompactNumber(RoleId);
      buf.WriteDateTime(Deadline);
    }

    public FirstAcceptFailedHistoryDetails(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf);
      RoleId = (ushort)buf.ReadCompactNumber();
      Deadline = buf.ReadDateTime();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable() => new ArchFirstAcceptFailedHistoryDetails(this);
  }
}
