using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Identifiers of the documents or document divisions whose delivery states are requested.
    /// </summary>
    [DataContract]
    public class BatchDeliveryStatesParams
    {
        /// <summary>
        /// A null division id in an entry asks for the whole document.
        /// </summary>
        [DataMember]
        public DeliveryDocOrDivisionId[] DocOrDivisionIds { get; private set; }

        public BatchDeliveryStatesParams(
            DeliveryDocOrDivisionId[] docOrDivisionIds
        )
        {
            DocOrDivisionIds = docOrDivisionIds;
        }
    }
}
