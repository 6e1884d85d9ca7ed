/*
 * Request body for a package delivery, which names only the Guid of an already uploaded file.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DeliverPackageParams
    {
        [DataMember]
        public Guid UploadedFileId { get; private set; }

        public DeliverPackageParams(Guid uploadedFileId)
        {
            UploadedFileId = uploadedFileId;
        }
    }
}
