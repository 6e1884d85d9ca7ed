using System;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  /// <summary>
  /// Records a change of a document's workflow status (old and new status).
  /// </summary>
  public class WorkflowStatusChangeHistoryDetails : DocumentHistoryDetailsBase
  {
    public WorkflowStatusChangeHistoryDetails(ushort oldWorkflowStatus, ushort newWorkflowStatus)
    {
      OldWorkflowStatus = oldWorkflowStatus;
      NewWorkflowStatus = newWorkflowStatus;
    }

    public ushort OldWorkflowStatus { get; }
    public ushort NewWorkflowStatus { get; }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.WorkflowStatusChange;

    public override void CompactSave(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      buf.WriteCompactNumber(OldWorkflowStatus);
      buf.WriteCompactNumber(NewWorkflowStatus);
    }

    public WorkflowStatusChangeHistoryDetails(ByteBuffer buf)
    {
      new CompactSerializationHelper(buf);
      OldWorkflowStatus = (ushort)buf.ReadCompactNumber();
      NewWorkflowStatus = (ushort)buf.ReadCompactNumber();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable() => new ArchWorkflowStatusChangeHistoryDetails(this);
  }
}
