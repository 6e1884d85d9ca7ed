using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// A termbase multiterm export options
    /// </summary>
    [DataContract]
    public class TermbaseMultiTermExportOptions
    {
        /// <summary>
        /// The guid of the termbase to export
        /// </summary>
        [DataMember]
        public Guid TermbaseGuid { get; private set; }
        [DataMember]
        public string Language { get; private set; }
        /// <summary>
        /// Language is stored as passed, with no check against the termbase languages.
        /// </summary>
        public TermbaseMultiTermExportOptions(Guid termbaseGuid, string language)
        {
            TermbaseGuid = termbaseGuid;
            Language = language;
        }
    }
}
