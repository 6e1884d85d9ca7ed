using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// An identifier for delivery for a document or document division in the web-based application.
    /// </summary>
    [DataContract]
    public class DeliveryDocOrDivisionId
    {
        [DataMember]
        public Guid ProjectGuid { get; private set; }

        [DataMember]
        public Guid DocumentGuid { get; private set; }

        /// <summary>
        /// Null means the id refers to the whole document; a value narrows it to one division of
        /// that document.
        /// </summary>
        [DataMember]
        public Guid? DivisionGuid { get; private set; }

        /// <summary>
        /// ProjectGuid and DocumentGuid are required; the division is optional.
        /// </summary>
        public DeliveryDocOrDivisionId(
          Guid projectGuid,
          Guid documentGuid,
          Guid? divisionGuid
        )
        {
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
            DivisionGuid = divisionGuid;
        }
    }
}
