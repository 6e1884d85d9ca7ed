/*
 * JSON reply of an XLIFF upload. It holds a success flag and a message, the target id, and an
 * XLIFF file name read from the key existing_xlf.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;
    
    [DataContract]
    public class UploadXliffResult
    {
        [DataMember(Name = "success")]
        public bool IsSuccessful { get; set; }

        [DataMember(Name = "msg")]
        public string Message { get; set; }

        [DataMember(Name = "target_lang_id")]
        public int TargetId { get; set; }

        [DataMember(Name = "existing_xlf")]
        public string XliffName { get; set; }
    }
}
