/*
 * Pairs a project ID with a document ID as a record whose equality compares both values.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    public record GetQAErrorCount_REQUEST(System.Guid projectId, System.Guid documentId) : global::System.IEquatable<GetQAErrorCount_REQUEST> {
        
        public GetQAErrorCount_REQUEST() : this(default(System.Guid), default(System.Guid)) {
        }
    }
}
