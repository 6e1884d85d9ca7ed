/*
 * Extends the two-member create request with an IObjectPermissionDetailsCollection,
 * permissionsToRestore, held as an interface reference. The record stores whatever implementation
 * is passed, and value equality on that member uses the object's own Equals.
 */
namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
    public record CreateResource_string_resourceinfo_iobjectpermissiondetailscollection_REQUEST 
    {
        public CreateResource_string_resourceinfo_iobjectpermissiondetailscollection_REQUEST(string resourceTypeName, RentaZo.Common.ResFx.ResourceInfo resourceInfo, RentaZo.Common.Security.IObjectPermissionDetailsCollection permissionsToRestore)
        {
            this.resourceTypeName = resourceTypeName;
            this.resourceInfo = resourceInfo;
            this.permissionsToRestore = permissionsToRestore;
        }

        /// <summary>
        /// All three members default to null, including the permissions collection.
        /// </summary>
        public CreateResource_string_resourceinfo_iobjectpermissiondetailscollection_REQUEST() : this(null, null, null)
        {
        }

        public string resourceTypeName { get; init; }

        public RentaZo.Common.ResFx.ResourceInfo resourceInfo { get; init; }

        public RentaZo.Common.Security.IObjectPermissionDetailsCollection permissionsToRestore { get; init; }

        /// <summary>
        /// Unpacks in constructor order, so var (type, info, perms) = request yields the three
        /// properties.
        /// </summary>
        public void Deconstruct(out string resourceTypeName, out RentaZo.Common.ResFx.ResourceInfo resourceInfo, out RentaZo.Common.Security.IObjectPermissionDetailsCollection permissionsToRestore)
        {
            resourceTypeName = this.resourceTypeName;
            resourceInfo = this.resourceInfo;
            permissionsToRestore = this.permissionsToRestore;
        }
    }
}
