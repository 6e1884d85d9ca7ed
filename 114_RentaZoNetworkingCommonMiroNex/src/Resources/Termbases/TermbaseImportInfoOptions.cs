using System;

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Termbase info request
    /// </summary>
    [DataContract]
    public class TermbaseImportInfoOptions
    {
        /// <summary>
        /// This tells which termbase do we need to get the info
        /// </summary>
        [DataMember]
        public Guid TermbaseGuid { get; private set; }
        /// <summary>
        /// Contains the uploaded CSV file
        /// </summary>
        [DataMember]
        public Guid FileId { get; private set; }

        [DataMember]
        public string Extension { get; private set; }

        /// <summary>
        /// FileId names an already uploaded file; Extension is stored as given, with no format
        /// check.
        /// </summary>
        public TermbaseImportInfoOptions(Guid termbaseGuid, Guid fileId, string extension)
        {
            TermbaseGuid = termbaseGuid;
            FileId = fileId;
            Extension = extension;
        }
    }
}
