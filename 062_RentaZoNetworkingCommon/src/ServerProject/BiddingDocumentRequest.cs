/*
 * Serializable request that names one document by guid plus a role number; both values are fixed
 * at construction.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class BiddingDocumentRequest
    {
        public BiddingDocumentRequest(Guid documentGuid, ushort role)
        {
            this.DocumentGuid = documentGuid;
            this.Role = role;
        }

        public Guid DocumentGuid { get; private set; }
        public ushort Role { get; private set; }
    }
}
