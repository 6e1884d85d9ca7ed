/*
 * Marks a WorkStartedOnProject history entry that carries no data. CompactSave writes nothing and
 * the ByteBuffer constructor reads nothing, so adding a field means changing both of them
 * together.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class WorkStartedOnProjectDetails : DocumentHistoryDetailsBase
  {
    public WorkStartedOnProjectDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.WorkStartedOnProject;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
    }

    public WorkStartedOnProjectDetails(ByteBuffer buf)
    {
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      // The persistable form takes no arguments because this object holds no state.
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchWorkStartedOnProjectDetails();
    }
  }
}
