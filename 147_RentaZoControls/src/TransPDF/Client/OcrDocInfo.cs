/*
 * JSON reply of the OCR document request; only target_lang_id is read, into TargetId.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;
    
    [DataContract]
    public class OcrDocInfo
    {
        [DataMember(Name = "target_lang_id")]
        public int TargetId { get; set; }
    }
}
