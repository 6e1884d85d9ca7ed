/*
 * Carries no data beyond its alert type 13. Both hash sources are empty arrays, so every instance
 * gives the same bytes. The compact form is only the serialization helper's flags, which the
 * buffer constructor reads back before moving past any skip region the helper reports.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    public class ContentConnectorDisconnectedDetails : AlertDetailsBase
    { 
        public ContentConnectorDisconnectedDetails(){}

        public override byte AlertType
        {
            get { return 13; }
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

        public ContentConnectorDisconnectedDetails(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf);
            if (s.GetSkipBytes())
            {
                s.SkipToEndOfSkipRegion();
            }
        }
    }
}
