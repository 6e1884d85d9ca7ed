/*
 * Alert type 10 with no data. CompactSave writes nothing and the buffer constructor reads nothing,
 * so the two stay in step only while both remain empty. Both hash sources are new random guids
 * that differ on every call.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
    public class LTOnlinePmFunctionalityDeactivatedAlertDetails : AlertDetailsBase
    { 
        public LTOnlinePmFunctionalityDeactivatedAlertDetails(){}

        public override byte AlertType
        {
            get { return 10; }
        }

        public override byte[] GetFingerprintSource()
        {
            return Guid.NewGuid().ToByteArray();
        }

        public override byte[] GetDetailsHashSource()
        {
            return Guid.NewGuid().ToByteArray();
        }

        public override void CompactSave(ByteBuffer buf)
        {
        }

        public LTOnlinePmFunctionalityDeactivatedAlertDetails(ByteBuffer buf)
        {
        }
    }
}
