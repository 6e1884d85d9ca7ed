namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    /// <summary>
    /// Body of can-deliver-division (WebTransManagerService.CanDeliverDivision); missing from the first commit.
    /// </summary>
    public record CanDeliverDivision_REQUEST(System.Guid projectId, System.Guid documentId, System.Guid divisionGuid) : global::System.IEquatable<CanDeliverDivision_REQUEST> {
        
        public CanDeliverDivision_REQUEST() : this(default(System.Guid), default(System.Guid), default(System.Guid)) {
        }
    }
}
