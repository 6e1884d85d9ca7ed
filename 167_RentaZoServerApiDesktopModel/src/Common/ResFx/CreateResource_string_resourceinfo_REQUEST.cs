/*
 * Carries the same two members as the clone request, a resource type name and a ResourceInfo, as a
 * separate record type. Records of different types never compare equal, even when their values
 * match.
 */
namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
    public record CreateResource_string_resourceinfo_REQUEST 
    {
        public CreateResource_string_resourceinfo_REQUEST(string resourceTypeName, RentaZo.Common.ResFx.ResourceInfo resourceInfo)
        {
            this.resourceTypeName = resourceTypeName;
            this.resourceInfo = resourceInfo;
        }

        /// <summary>
        /// Both members start null here.
        /// </summary>
        public CreateResource_string_resourceinfo_REQUEST() : this(null, null)
        {
        }

        public string resourceTypeName { get; init; }

        public RentaZo.Common.ResFx.ResourceInfo resourceInfo { get; init; }

        public void Deconstruct(out string resourceTypeName, out RentaZo.Common.ResFx.ResourceInfo resourceInfo)
        {
            resourceTypeName = this.resourceTypeName;
            resourceInfo = this.resourceInfo;
        }
    }
}
