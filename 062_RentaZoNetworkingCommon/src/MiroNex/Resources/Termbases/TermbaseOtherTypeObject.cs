/*
 * Pairs a name with a TermbaseImportType as a readonly data contract. The constructor takes the
 * import type first, the reverse of the field order.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseOtherTypeObject
    {
        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly TermbaseImportType ImportType;

        public TermbaseOtherTypeObject(TermbaseImportType importType, string name)
        {
            ImportType = importType;
            Name = name;
        }
    }
}
