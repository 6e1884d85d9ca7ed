/*
 * Holds one column header and its list of string values as a data contract. The list is readonly
 * only as a reference, so its items can still change.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbasePreviewItem
    {
        [DataMember]
        public readonly string ColumnHeader;

        [DataMember]
        public readonly List<string> Values;

        public TermbasePreviewItem(string columnHeader, List<string> values)
        {
            this.ColumnHeader = columnHeader;
            this.Values = values;
        }
    }
}
