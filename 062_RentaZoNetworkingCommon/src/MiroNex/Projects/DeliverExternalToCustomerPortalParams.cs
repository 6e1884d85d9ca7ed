/*
 * Names a project and an uploaded file by GUID, plus the uploaded file's name, as a data contract
 * whose fields cannot be reassigned after construction.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class DeliverExternalToCustomerPortalParams
    {
        [DataMember]
        public readonly System.Guid ProjectGuid;

        [DataMember]
        public readonly System.Guid UploadedFileId;

        [DataMember]
        public readonly string UploadedFileName;

        /// <summary>
        /// Assigns the three readonly fields in argument order with no validation.
        /// DataContractSerializer fills these fields directly without running this constructor.
        /// </summary>
        public DeliverExternalToCustomerPortalParams(System.Guid projectGuid, System.Guid uploadedFileId, string uploadedFileName)
        {
            ProjectGuid = projectGuid;
            UploadedFileId = uploadedFileId;
            UploadedFileName = uploadedFileName;
        }
    }
}
