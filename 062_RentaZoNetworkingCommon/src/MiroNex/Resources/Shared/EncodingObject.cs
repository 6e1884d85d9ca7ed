/*
 * Describes an encoding by a name and an integer code page as an immutable data contract. Nothing
 * here checks that the two values agree.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Shared
{
    [DataContract]
    public class EncodingObject
    {
        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly int CodePage;

        public EncodingObject(
            string name,
            int codePage
        )
        {
            this.Name = name;
            this.CodePage = codePage;
        }
    }
}
