/*
 * Bundles a project Guid, a TM Guid and an integer key into one value-compared record.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    public record DeleteEntry_REQUEST(System.Guid projectGuid, System.Guid tmGuid, int key) : global::System.IEquatable<DeleteEntry_REQUEST> {
        
        public DeleteEntry_REQUEST() : this(default(System.Guid), default(System.Guid), 0) {
        }
    }
}
