/*
 * Bundles column-to-field mappings with preview data, the same two members TermbaseImportInfo
 * carries, but without its name, encoding, delimiter and header details.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbasePreviewAndFields
    {

        [DataMember]
        public readonly TermbaseImportFieldType[] Fields;

        [DataMember]
        public readonly List<string[]> PreviewData;


        public TermbasePreviewAndFields(TermbaseImportFieldType[] fields, List<string[]> previewData)
        {
            this.Fields = fields;
            this.PreviewData = previewData;
        }

    }
}
