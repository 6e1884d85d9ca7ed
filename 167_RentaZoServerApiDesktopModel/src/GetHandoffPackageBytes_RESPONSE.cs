/*
 * Holds the answer to a handoff package byte request: an int status, a byte array and a long size.
 * They are bundled as a record with init-only properties and a Deconstruct that keeps the same
 * order.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Gets part of data of a handoff package for a specific project.
        /// </summary>
        public record GetHandoffPackageBytes_RESPONSE {
            
            public int RETURN { get; init; }
            
            /// <summary>
            /// Record equality compares this array by reference, so two responses holding identical
            /// bytes in different arrays are not equal. The parameterless constructor leaves it
            /// null.
            /// </summary>
            public byte[] data { get; init; }
            
            public long fileSize { get; init; }
            
            public GetHandoffPackageBytes_RESPONSE(int RETURN, byte[] data, long fileSize) {
                this.RETURN = RETURN;
                this.data = data;
                this.fileSize = fileSize;
            }
            
            public GetHandoffPackageBytes_RESPONSE() : this(0, null, 0L) {
            }
            
            public void Deconstruct(out int RETURN, out byte[] data, out long fileSize) {
                RETURN = this.RETURN;
                data = this.data;
                fileSize = this.fileSize;
            }
        }
    }
}
