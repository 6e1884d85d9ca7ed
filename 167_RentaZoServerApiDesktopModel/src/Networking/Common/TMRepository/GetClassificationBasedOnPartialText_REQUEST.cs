/*
 * Carries an attribute ID and a text fragment as a positional record with value-based equality.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.TMRepository {
    
    public record GetClassificationBasedOnPartialText_REQUEST(int attributeID, string part) : global::System.IEquatable<GetClassificationBasedOnPartialText_REQUEST> {
        
        public GetClassificationBasedOnPartialText_REQUEST() : this(0, null) {
        }
    }
}
