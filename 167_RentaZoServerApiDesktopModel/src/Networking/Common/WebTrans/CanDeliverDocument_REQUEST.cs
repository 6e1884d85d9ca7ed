namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    /// <summary>
    /// Body of can-deliver-document (WebTransManagerService.CanDeliverDocument); missing from the first commit.
    /// </summary>
    public record CanDeliverDocument_REQUEST(System.Guid projectId, System.Guid documentId) : global::System.IEquatable<CanDeliverDocument_REQUEST> {
        
        public CanDeliverDocument_REQUEST() : this(default(System.Guid), default(System.Guid)) {
        }
    }
}
