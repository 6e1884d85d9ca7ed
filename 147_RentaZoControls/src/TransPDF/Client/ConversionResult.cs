/*
 * JSON reply of the build and process calls, carrying the id of the server task they start.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    [DataContract]
    public class ConversionResult
    {
        [DataMember(Name = "task_id")]
        public int TaskId { get; set; }
    }
}
