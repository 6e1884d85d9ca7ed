/*
 * Describes one exportable field by its name, its column header text and whether it is selected,
 * as an immutable data contract. Instances appear in the Fields arrays of both the CSV and the
 * XLSX export configs.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseExportFieldInfo
    {
        [DataMember]
        public readonly string FieldName;

        [DataMember]
        public readonly string ColumnHeader;

        [DataMember]
        public readonly bool Selected;

        public TermbaseExportFieldInfo(string fieldName, string columnHeader, bool selected)
        {
            FieldName = fieldName;
            ColumnHeader = columnHeader;
            Selected = selected;
        }
    }
}
