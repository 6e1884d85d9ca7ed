/*
 * Holds one BrivaLor reply as plain strings, which a DataContract serializer fills from the keys
 * named in each DataMember attribute.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.BrivaLor
{
    /// <summary>
    /// The wire keys come from each Name value rather than the property names, so renaming a
    /// property leaves its key unchanged.
    /// </summary>
    [DataContract]
    class BrivaLorResponse
    {

        [DataMember(Name="mtsystem")]
        public String MTSystem { get; set; }

        [DataMember(Name="context")]
        public String Context { get; set; }

        [DataMember(Name="src")]
        public String Src { get; set; }

        [DataMember(Name="trg")]
        public String Trg { get; set; }

        [DataMember(Name="text")]
        public String Text { get; set; }        

        [DataMember(Name="unknown")]
        public String Unknown { get; set; }

        [DataMember(Name="error")]
        public String Error { get; set; }
        
    }
}
