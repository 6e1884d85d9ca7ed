/*
 * Status of one server task as returned for a task id. The percentage comes from the JSON key
 * "int", and missing keys leave zero, false or null.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;
    
    [DataContract]
    public class ProgressInfo
    {
        [DataMember(Name = "busy")]
        public bool IsBusy { get; set; }

        [DataMember(Name = "msg")]
        public string Message { get; set; }

        [DataMember(Name = "int")]
        public int ProgressPercentage { get; set; }

        [DataMember(Name = "time_left")]
        public int TimeLeft { get; set; }
    }
}
