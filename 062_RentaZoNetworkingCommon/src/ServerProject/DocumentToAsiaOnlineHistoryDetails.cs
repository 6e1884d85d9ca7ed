/*
 * Marks a DocumentToAsiaOnline history entry that carries no data. CompactSave writes nothing and
 * the ByteBuffer constructor reads nothing, so adding a field means changing both of them
 * together.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class DocumentToAsiaOnlineHistoryDetails : DocumentHistoryDetailsBase
  {
    public DocumentToAsiaOnlineHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.DocumentToAsiaOnline;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
    }

    public DocumentToAsiaOnlineHistoryDetails(ByteBuffer buf)
    {
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      // The persistable form is created without this object because there is no state to pass on.
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchDocumentToAsiaOnlineHistoryDetails();
    }
  }
}
