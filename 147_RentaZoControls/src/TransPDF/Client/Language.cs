/*
 * One entry of the supported-languages JSON list, bound through public fields rather than
 * properties. ToString returns LanguageCode, so anything that formats a Language shows its code,
 * not DisplayName.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;
    
    [DataContract]
    public class Language
    {
        [DataMember(Name = "lang_id")]
        public int Id;

        [DataMember(Name = "lang_code")]
        public string LanguageCode;

        [DataMember(Name = "lang_name")]
        public string DisplayName;

        [DataMember(Name = "variation")]
        public string Variation;

        public override string ToString()
        {
            return this.LanguageCode;
        }
    }
}
