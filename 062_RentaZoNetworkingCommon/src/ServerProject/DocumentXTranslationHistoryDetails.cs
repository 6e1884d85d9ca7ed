/*
 * Records a DocumentXTranslation history entry with one boolean, midProjectUpdate. The value
 * travels only as flag 1 of a CompactSerializationHelper flag set: CompactSave sets the flag when
 * the value is true, and the ByteBuffer constructor reads it back with IsFlagSet(1).
 * ConvertToPersistable passes the object to its stored counterpart.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class DocumentXTranslationHistoryDetails : DocumentHistoryDetailsBase
  {
    private bool midProjectUpdate;

    public DocumentXTranslationHistoryDetails(bool midProjectUpdate)
    {
      this.midProjectUpdate = midProjectUpdate;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.DocumentXTranslation;
      }
    }

    public bool MidProjectUpdate
    {
      get
      {
        return this.midProjectUpdate;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      // When midProjectUpdate is false no flag is set, and an empty flag set is still written, so
      // the reader always has a flag set to read.
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);
      if (this.midProjectUpdate)
        serializationHelper.SetFlag(1);
      serializationHelper.SaveFlags();
    }

    public DocumentXTranslationHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      // Flag 1 here must stay the same number as in CompactSave; reading a different number would
      // return false for every entry.
      this.midProjectUpdate = serializationHelper.IsFlagSet(1);
      serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchDocumentXTranslationHistoryDetails(this);
    }
  }
}
