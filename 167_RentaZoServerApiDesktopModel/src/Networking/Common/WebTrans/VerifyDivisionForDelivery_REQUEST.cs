/*
 * Carries project, document and division Guids as a record compared by all three values.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    public record VerifyDivisionForDelivery_REQUEST(System.Guid projectId, System.Guid documentId, System.Guid divisionGuid) : global::System.IEquatable<VerifyDivisionForDelivery_REQUEST> {
        
        /// <summary>
        /// Sets all three Guids to their default value.
        /// </summary>
        public VerifyDivisionForDelivery_REQUEST() : this(default(System.Guid), default(System.Guid), default(System.Guid)) {
        }
    }
}
