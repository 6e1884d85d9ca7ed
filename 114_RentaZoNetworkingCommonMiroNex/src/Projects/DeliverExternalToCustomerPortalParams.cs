using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    /// <summary>
    /// Used to deliver external country code translation result to customer portal
    /// </summary>
    /// <remarks>Does not require any license, can be used on free server</remarks>
    [DataContract]
    public class DeliverExternalToCustomerPortalParams
    {
        [DataMember]
        public Guid ProjectGuid { get; private set; }

        [DataMember]
        public Guid UploadedFileId { get; private set; }

        [DataMember]
        public string UploadedFileName { get; private set; }

        /// <summary>
        /// UploadedFileId names the previously uploaded result file, and UploadedFileName is the
        /// name it is delivered under.
        /// </summary>
        public DeliverExternalToCustomerPortalParams(Guid projectGuid, Guid uploadedFileId, string uploadedFileName)
        {
            ProjectGuid = projectGuid;
            UploadedFileId = uploadedFileId;
            UploadedFileName = uploadedFileName;
        }
    }
}
