/*
 * Pairs a project ID and a document ID in a value-equal record.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    public record QACheckIsEnabledOnDelivery_REQUEST(System.Guid projectId, System.Guid documentId) : global::System.IEquatable<QACheckIsEnabledOnDelivery_REQUEST> {
        
        /// <summary>
        /// Fills both IDs with default Guids.
        /// </summary>
        public QACheckIsEnabledOnDelivery_REQUEST() : this(default(System.Guid), default(System.Guid)) {
        }
    }
}
