/*
 * Carries a resource type name and a Guid as one immutable request value; record equality compares
 * both, and Deconstruct returns them in constructor order.
 */
namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
    public record BeginExportToZip_REQUEST 
    {
        public BeginExportToZip_REQUEST(string resourceTypeName, System.Guid guid)
        {
            this.resourceTypeName = resourceTypeName;
            this.guid = guid;
        }

        /// <summary>
        /// Leaves the name null and the Guid at default(Guid) until init accessors assign them.
        /// </summary>
        public BeginExportToZip_REQUEST() : this(null, default(System.Guid))
        {
        }

        public string resourceTypeName { get; init; }

        public System.Guid guid { get; init; }

        public void Deconstruct(out string resourceTypeName, out System.Guid guid)
        {
            resourceTypeName = this.resourceTypeName;
            guid = this.guid;
        }
    }
}
