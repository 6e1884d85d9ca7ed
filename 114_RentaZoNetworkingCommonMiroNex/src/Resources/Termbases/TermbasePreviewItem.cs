using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Termbase importing preview settings
    /// </summary>
    [DataContract]
    public class TermbasePreviewItem
    {
        /// <summary>
        /// The column header
        /// </summary>
        [DataMember]
        public string ColumnHeader { get; private set; }
        /// <summary>
        /// The column values
        /// </summary>
        [DataMember]
        public List<string> Values { get; private set; }

        /// <summary>
        /// Values holds one entry per previewed row of this column.
        /// </summary>
        public TermbasePreviewItem(string columnHeader, List<string> values)
        {
            ColumnHeader = columnHeader;
            Values = values;
        }
    }
}
