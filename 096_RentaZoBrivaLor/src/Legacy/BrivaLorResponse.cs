/*
 * Data contract for the JSON object the translate call returns, mapping the error, msgs and text
 * members onto properties. Members absent from the reply stay null after deserialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.BrivaLor.Legacy
{
    [DataContract]
    class BrivaLorResponse
    {
        /// <summary>
        /// EmitDefaultValue only affects writing; when reading, the member may be missing.
        /// </summary>
        [DataMember(Name = "error", EmitDefaultValue = false)]
        public string Error { get; set; }

        [DataMember(Name = "msgs", EmitDefaultValue = false)]
        public List<string> Messages { get; set; }

        [DataMember(Name = "text", EmitDefaultValue = false)]
        public string Text { get; set; }
    }
}
