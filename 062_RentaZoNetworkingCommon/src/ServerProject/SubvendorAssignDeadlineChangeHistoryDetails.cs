/*
 * Records a SubvendorAssignDeadlineChange history entry: a deadline and a role id. CompactSave
 * writes an empty flag set, then the deadline, then the role id as a compact number inside a skip
 * region. The ByteBuffer constructor reads the deadline and then takes the role id from the region
 * if one is present, otherwise falling back to 127. The role here uses a compact number and a
 * fallback of 127, unlike the two-byte encoding and fallback of 1000 used by the other
 * role-carrying entries.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;
using System;

namespace RentaZo.Networking.Common.ServerProject
{
  public class SubvendorAssignDeadlineChangeHistoryDetails : DocumentHistoryDetailsBase
  {
    private ushort roleId;
    private DateTime deadline;

    public SubvendorAssignDeadlineChangeHistoryDetails(ushort roleId, DateTime deadline)
    {
      this.roleId = roleId;
      this.deadline = deadline;
    }

    public override DocumentHistoryItemType HistoryItemType
    {
      get
      {
        return DocumentHistoryItemType.SubvendorAssignDeadlineChange;
      }
    }

    public ushort RoleId
    {
      get
      {
        return this.roleId;
      }
    }

    public DateTime Deadline
    {
      get
      {
        return this.deadline;
      }
    }

    public override void CompactSave(ByteBuffer buf)
    {
      // The second argument is true because a skip region is written below.
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, true, false);
      serializationHelper.SaveFlags();
      // The deadline is outside the region, so it is always present and is read before the region
      // check.
      buf.WriteDateTime(this.deadline);
      serializationHelper.StartSkipBytesRegion();
      // The ushort is widened to int for the compact encoding, and ReadCompactNumber on the
      // reading side must match it.
      buf.WriteCompactNumber((int) this.roleId);
      serializationHelper.EndSkipBytesRegion();
    }

    public SubvendorAssignDeadlineChangeHistoryDetails(ByteBuffer buf)
    {
      CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
      this.deadline = buf.ReadDateTime();
      if (serializationHelper.GetSkipBytes())
      {
        // CompactSave only ever writes a ushort value, so the narrowing cast back gives the same
        // role id.
        int num = buf.ReadCompactNumber();
        this.roleId = (ushort) num;
        serializationHelper.SkipToEndOfSkipRegion();
      }
      else
        this.roleId = 127;
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
      return (ArchPersistableDocumentHistoryDetailsBase) new ArchSubvendorAssignDeadlineChangeHistoryDetails(this);
    }
  }
}
