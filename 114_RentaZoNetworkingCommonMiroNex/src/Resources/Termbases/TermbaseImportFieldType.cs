/*
 * Describes one column of an imported termbase file: its zero-based position, field name, import
 * type, language and an extra TermbaseOtherTypeObject. TermbaseImportInfo,
 * TermbasePreviewAndFields and TermbaseImportPreviewOptions each carry an array of these.
 */
using RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums;

using System;

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Field in a termbase
    /// </summary>
    [DataContract]
    public class TermbaseImportFieldType
    {
        /// <summary>
        /// Zero based column index
        /// </summary>
        [DataMember]
        public int ColumnIdx { get; private set; }

        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public TermbaseImportType Type { get; private set; }
        [DataMember]
        public string Lang { get; private set; }
        /// <summary>
        /// Has its own ImportType and Name, separate from Type and Name here. The constructor does
        /// not check that they agree.
        /// </summary>
        [DataMember]
        public TermbaseOtherTypeObject OtherObj { get; private set; }
        /// <summary>
        /// Stores each argument as passed, with no check that columnIdx is non-negative.
        /// </summary>
        public TermbaseImportFieldType(int columnIdx, String name, TermbaseImportType type, String lang, TermbaseOtherTypeObject otherObj)
        {
            ColumnIdx = columnIdx;
            Name = name;
            Type = type;
            Lang = lang;
            OtherObj = otherObj;
        }
    }
}
