/*
 * Serializable request that carries a project guid, a BidForDocuments flag and an array of
 * BiddingDocumentRequest entries. The constructor stores the array reference as given, with no
 * copy or null check.
 */
using System;


namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class BiddingRequest
    {
        public BiddingRequest(Guid projectGuid, bool bidForDocuments, BiddingDocumentRequest[] documents)
        {
            this.ProjectGuid = projectGuid;
            this.BidForDocuments = bidForDocuments;
            this.Documents = documents;
        }

        public Guid ProjectGuid { get; private set; }
        public bool BidForDocuments { get; private set; }
        public BiddingDocumentRequest[] Documents { get; private set; }
    }
}
