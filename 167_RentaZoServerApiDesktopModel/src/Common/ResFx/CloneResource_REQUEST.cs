/*
 * Pairs a resource type name with a ResourceInfo in an immutable record. The ResourceInfo
 * reference is stored as given, so record equality on it depends on that type's own Equals.
 */
namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
    public record CloneResource_REQUEST 
    {
        public CloneResource_REQUEST(string resourceTypeName, RentaZo.Common.ResFx.ResourceInfo resourceInfo)
        {
            this.resourceTypeName = resourceTypeName;
            this.resourceInfo = resourceInfo;
        }

        /// <summary>
        /// Starts with both members null.
        /// </summary>
        public CloneResource_REQUEST() : this(null, null)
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
