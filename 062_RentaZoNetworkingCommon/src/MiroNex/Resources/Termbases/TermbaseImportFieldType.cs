/*
 * Maps one column of an import file, given by integer index, to a name, a TermbaseImportType, a
 * language string and a TermbaseOtherTypeObject, as a readonly data contract.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseImportFieldType
    {

        [DataMember]
        public readonly int ColumnIdx;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly TermbaseImportType Type;

        [DataMember]
        public readonly string Lang;

        [DataMember]
        public readonly TermbaseOtherTypeObject OtherObj;

        /// <summary>
        /// Stores the five arguments without checks, so a negative or out-of-range ColumnIdx is
        /// accepted here.
        /// </summary>
        public TermbaseImportFieldType(int columnIdx, string name, TermbaseImportType type, string lang, TermbaseOtherTypeObject otherObj)
        {
            ColumnIdx = columnIdx;
            Name = name;
            Type = type;
            Lang = lang;
            OtherObj = otherObj;
        }

    }
}
