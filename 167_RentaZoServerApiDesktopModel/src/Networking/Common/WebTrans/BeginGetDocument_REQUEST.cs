namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    /// <summary>
    /// Body of begin-get-document (WebTransManagerService.BeginGetDocument); missing from the first commit.
    /// </summary>
    public record BeginGetDocument_REQUEST(System.Guid serverProjectGuid, global::RentaZo.Networking.Common.ServerProject.DownloadDocumentsRequest req) : global::System.IEquatable<BeginGetDocument_REQUEST> {
        
        public BeginGetDocument_REQUEST() : this(default(System.Guid), default(global::RentaZo.Networking.Common.ServerProject.DownloadDocumentsRequest)) {
        }
    }
}
