/*
 * Holds a resource type name and two separate Guids, one for the remote resource and one for an
 * uploaded file. They sit in an immutable record whose value equality covers all three members.
 */
namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
    public record BeginImportFromZip_REQUEST 
    {
        public BeginImportFromZip_REQUEST(string resourceTypeName, System.Guid remoteResourceGuid, System.Guid uploadedFileGuid)
        {
            this.resourceTypeName = resourceTypeName;
            this.remoteResourceGuid = remoteResourceGuid;
            this.uploadedFileGuid = uploadedFileGuid;
        }

        /// <summary>
        /// Both Guids start as default(Guid) and the name as null until init accessors assign them.
        /// </summary>
        public BeginImportFromZip_REQUEST() : this(null, default(System.Guid), default(System.Guid))
        {
        }

        public string resourceTypeName { get; init; }

        public System.Guid remoteResourceGuid { get; init; }

        public System.Guid uploadedFileGuid { get; init; }

        /// <summary>
        /// Output order follows the constructor, so the remote resource Guid comes before the
        /// uploaded file Guid.
        /// </summary>
        public void Deconstruct(out string resourceTypeName, out System.Guid remoteResourceGuid, out System.Guid uploadedFileGuid)
        {
            resourceTypeName = this.resourceTypeName;
            remoteResourceGuid = this.remoteResourceGuid;
            uploadedFileGuid = this.uploadedFileGuid;
        }
    }
}
