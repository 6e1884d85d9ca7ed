/*
 * Alert type 12 carrying no data. Both hash sources are empty arrays, so all instances give
 * identical bytes. The compact form holds only the helper's flags, after which the buffer
 * constructor moves past any skip region the helper reports.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    public class NewCustomerPortalProjectDetails : AlertDetailsBase
    { 
        public NewCustomerPortalProjectDetails(){}

        public override byte AlertType
        {
            get { return 12; }
        }

        public override byte[] GetDetailsHashSource()
        {
            return new byte[0];
        }

        public override byte[] GetFingerprintSource()
        {
            return new byte[0];
        }

        public override void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
            s.SaveFlags();
        }

        public NewCustomerPortalProjectDetails(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf);
            if (s.GetSkipBytes())
            {
                s.SkipToEndOfSkipRegion();
            }
        }
    }
}
