using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// The termbases export options
    /// </summary>
    [DataContract]
    public class TermbaseXlsxExportOptions
    {
        /// <summary>
        /// This tells which termbase do we need to export
        /// </summary>
        [DataMember]
        public Guid TermbaseGuid { get; private set; }

        /// <summary>
        /// Fields to be exported
        /// </summary>
        [DataMember]
        public string[] Fields { get; private set; }

        /// <summary>
        /// Each Fields entry names one field to export.
        /// </summary>
        public TermbaseXlsxExportOptions(Guid termbaseGuid, string[] fields)
        {
            TermbaseGuid = termbaseGuid;
            Fields = fields;
        }
    }
}
