/*
 * Pairs a server project Guid with a document Guid; the parameterless constructor sets both to
 * default.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    public record GetDocumentComments_REQUEST(System.Guid serverProjectGuid, System.Guid documentGuid) : global::System.IEquatable<GetDocumentComments_REQUEST> {
        
        public GetDocumentComments_REQUEST() : this(default(System.Guid), default(System.Guid)) {
        }
    }
}
