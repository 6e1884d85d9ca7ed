/*
 * Names a termbase by GUID and a single language string as a readonly data contract, so each
 * instance carries exactly one language.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseMultiTermExportOptions
    {
        [DataMember]
        public readonly System.Guid TermbaseGuid;

        [DataMember]
        public readonly string Language;

        public TermbaseMultiTermExportOptions(System.Guid termbaseGuid, string language)
        {
            TermbaseGuid = termbaseGuid;
            Language = language;
        }
    }
}
