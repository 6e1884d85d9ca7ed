/*
 * Groups two Guids, an integer key, and a source and a target segment into one record.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans {
    
    public record UpdateEntry_REQUEST(System.Guid projectGuid, System.Guid tmGuid, int key, RentaZo.CoreStructures.Segment sourceSegment, RentaZo.CoreStructures.Segment targetSegment) : global::System.IEquatable<UpdateEntry_REQUEST> {
        
        /// <summary>
        /// Leaves both segments null and the key zero.
        /// </summary>
        public UpdateEntry_REQUEST() : this(default(System.Guid), default(System.Guid), 0, null, null) {
        }
    }
}
