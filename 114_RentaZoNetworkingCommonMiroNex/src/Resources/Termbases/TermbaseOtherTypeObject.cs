/*
 * Pairs a TermbaseImportType with a name. TermbaseImportFieldType carries one as OtherObj.
 */
using RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums;

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Class for other type info
    /// </summary>
    [DataContract]
    public class TermbaseOtherTypeObject
    {
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public TermbaseImportType ImportType { get; private set; }

        /// <summary>
        /// Takes importType before name, the reverse of the property declaration order, so
        /// positional callers must follow the parameter order.
        /// </summary>
        public TermbaseOtherTypeObject(TermbaseImportType importType, string name)
        {
            ImportType = importType;
            Name = name;
        }
    }
}
