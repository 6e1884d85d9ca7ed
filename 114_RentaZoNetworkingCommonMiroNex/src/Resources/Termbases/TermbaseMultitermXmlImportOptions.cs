using System;

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Termbase info request
    /// </summary>
    [DataContract]
    public class TermbaseMultitermXmlImportOptions
    {
        /// <summary>
        /// This tells which termbase do we need to get the info
        /// </summary>
        [DataMember]
        public Guid TermbaseGuid { get; private set; }
        /// <summary>
        /// Contains the uploaded file
        /// </summary>
        [DataMember]
        public Guid FileId { get; private set; }

        [DataMember]
        public string Extension { get; private set; }

        /// <summary>
        /// Has the same shape as TermbaseImportInfoOptions but is a separate request type.
        /// </summary>
        public TermbaseMultitermXmlImportOptions(Guid termbaseGuid, Guid fileId, string extension)
        {
            TermbaseGuid = termbaseGuid;
            FileId = fileId;
            Extension = extension;
        }
    }
}
