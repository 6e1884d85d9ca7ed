/*
 * Pairs a project ID with a document ID in a record compared by value.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    public record VerifyDocumentForDelivery_REQUEST(System.Guid projectId, System.Guid documentId) : global::System.IEquatable<VerifyDocumentForDelivery_REQUEST> {
        
        /// <summary>
        /// Chains to the primary constructor with default Guids.
        /// </summary>
        public VerifyDocumentForDelivery_REQUEST() : this(default(System.Guid), default(System.Guid)) {
        }
    }
}
