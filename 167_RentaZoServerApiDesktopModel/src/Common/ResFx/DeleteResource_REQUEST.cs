/*
 * Carries a resource type name, a GuidWithTimestamp and a deleteReadOnly flag in an immutable
 * record. The values are fixed after construction or object initialization.
 */
namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
    public record DeleteResource_REQUEST 
    {
        public DeleteResource_REQUEST(string resourceTypeName, RentaZo.Common.GuidWithTimestamp resourceGuidWithTs, bool deleteReadOnly)
        {
            this.resourceTypeName = resourceTypeName;
            this.resourceGuidWithTs = resourceGuidWithTs;
            this.deleteReadOnly = deleteReadOnly;
        }

        /// <summary>
        /// Defaults leave deleteReadOnly false, the name null and the GuidWithTimestamp null.
        /// </summary>
        public DeleteResource_REQUEST() : this(null, null, false)
        {
        }

        public string resourceTypeName { get; init; }

        public RentaZo.Common.GuidWithTimestamp resourceGuidWithTs { get; init; }

        public bool deleteReadOnly { get; init; }

        /// <summary>
        /// Order matches the constructor: name, GuidWithTimestamp, flag.
        /// </summary>
        public void Deconstruct(out string resourceTypeName, out RentaZo.Common.GuidWithTimestamp resourceGuidWithTs, out bool deleteReadOnly)
        {
            resourceTypeName = this.resourceTypeName;
            resourceGuidWithTs = this.resourceGuidWithTs;
            deleteReadOnly = this.deleteReadOnly;
        }
    }
}
