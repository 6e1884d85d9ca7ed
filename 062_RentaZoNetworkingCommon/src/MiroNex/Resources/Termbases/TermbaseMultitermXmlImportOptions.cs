/*
 * Identifies a termbase and an uploaded file by GUID, plus an extension string. Its members match
 * TermbaseImportInfoOptions field for field, but the two are separate data contracts.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseMultitermXmlImportOptions
    {
        [DataMember]
        public readonly System.Guid TermbaseGuid;

        [DataMember]
        public readonly System.Guid FileId;

        [DataMember]
        public readonly string Extension;

        public TermbaseMultitermXmlImportOptions(System.Guid termbaseGuid, System.Guid fileId, string extension)
        {
            TermbaseGuid = termbaseGuid;
            FileId = fileId;
            this.Extension = extension;

        }
    }
}
