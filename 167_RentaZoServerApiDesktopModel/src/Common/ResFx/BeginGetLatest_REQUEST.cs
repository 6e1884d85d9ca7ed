/*
 * Bundles a resource type name, a GuidWithTimestamp and a force flag into an immutable request
 * record. All three are set once, through the constructor or init accessors, and Deconstruct
 * returns them in the same order.
 */
namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
    public record BeginGetLatest_REQUEST 
    {
        public BeginGetLatest_REQUEST(string resourceTypeName, RentaZo.Common.GuidWithTimestamp resourceGuidWithTs, bool isForced)
        {
            this.resourceTypeName = resourceTypeName;
            this.resourceGuidWithTs = resourceGuidWithTs;
            this.isForced = isForced;
        }

        /// <summary>
        /// Defaults give a null name, a null GuidWithTimestamp and isForced false.
        /// </summary>
        public BeginGetLatest_REQUEST() : this(null, null, false)
        {
        }

        public string resourceTypeName { get; init; }

        public RentaZo.Common.GuidWithTimestamp resourceGuidWithTs { get; init; }

        public bool isForced { get; init; }

        public void Deconstruct(out string resourceTypeName, out RentaZo.Common.GuidWithTimestamp resourceGuidWithTs, out bool isForced)
        {
            resourceTypeName = this.resourceTypeName;
            resourceGuidWithTs = this.resourceGuidWithTs;
            isForced = this.isForced;
        }
    }
}
