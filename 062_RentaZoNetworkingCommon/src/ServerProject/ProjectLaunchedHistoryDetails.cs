/*
 * Records a ProjectLaunched history entry with one boolean saying whether a distribution file was
 * attached. The boolean is carried only as flag 1: CompactSave sets the flag when the boolean is
 * true and writes the flag set. The ByteBuffer constructor reads it back with IsFlagSet(1) and
 * then passes over any rest of the region. ConvertToPersistable passes the object on to
 * ArchProjectLaunchedHistoryDetails.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject
{
  public class ProjectLaunchedHistoryDetails : DocumentHistoryDetailsBase
  {
    private bool distributionFileAttached;

    public ProjectLaunchedHistoryDetails(bool distributionFileAttached)
    {
      this.distributionFileAttached = distributionFileAttached;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.ProjectLaunched;
      }
    }

    public bool DistributionFileAttached
    {
      get
      {
        return this.distributionFileAttached;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);
      // A false value sets no flag, so an entry without an attached file writes an empty flag set.
      if (this.distributionFileAttached)
        serializationHelper.SetFlag(1);
      serializationHelper.SaveFlags();
    }

    public ProjectLaunchedHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      // Flag number 1 must match the number used in CompactSave, or every entry reads back as not
      // attached.
      this.distributionFileAttached = serializationHelper.IsFlagSet(1);
      serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchProjectLaunchedHistoryDetails(this);
    }
  }
}
