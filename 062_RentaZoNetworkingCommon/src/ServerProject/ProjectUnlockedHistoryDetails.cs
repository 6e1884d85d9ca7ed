/*
 * Marks a ProjectUnlocked history entry that carries no data. CompactSave writes nothing and the
 * ByteBuffer constructor reads nothing, so adding a field means changing both of them together.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class ProjectUnlockedHistoryDetails : DocumentHistoryDetailsBase
  {
    public ProjectUnlockedHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.ProjectUnlocked;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
    }

    public ProjectUnlockedHistoryDetails(ByteBuffer buf)
    {
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      // The persistable form is built without this object because there is nothing to pass on.
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchProjectUnlockedHistoryDetails();
    }
  }
}
