/*
 * Records a DocumentSlicing history entry that holds the number of parts as one int. CompactSave
 * writes an empty flag set and then the count as a compact number. The ByteBuffer constructor
 * reads the two in the same order.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class DocumentSlicingHistoryDetails : DocumentHistoryDetailsBase
  {
    private int numberOfParts;

    public DocumentSlicingHistoryDetails(int numberOfParts)
    {
      this.numberOfParts = numberOfParts;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.DocumentSlicing;
      }
    }

    public int NumberOfParts
    {
      get
      {
        return this.numberOfParts;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      // No flags are set, but the flag set is still written so that the reader's helper finds it
      // ahead of the number.
      new CompactSerializationHelper(buf, false, false).SaveFlags();
      buf.WriteCompactNumber(this.numberOfParts);
    }

    public DocumentSlicingHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      // Must read the same compact encoding that CompactSave used with WriteCompactNumber; any
      // other read would take the wrong number of bytes.
      this.numberOfParts = buf.ReadCompactNumber();
      serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchDocumentSlicingHistoryDetails(this);
    }
  }
}
