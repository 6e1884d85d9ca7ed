/*
 * Identifies a termbase and an uploaded file by GUID, plus an extension string, as a readonly data
 * contract. The extension is not normalised or checked here.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseImportInfoOptions
    {
        [DataMember]
        public readonly System.Guid TermbaseGuid;

        [DataMember]
        public readonly System.Guid FileId;

        [DataMember]
        public readonly string Extension;

        public TermbaseImportInfoOptions(System.Guid termbaseGuid, System.Guid fileId, string extension)
        {
            TermbaseGuid = termbaseGuid;
            FileId = fileId;
            Extension = extension;
        }
    }
}
