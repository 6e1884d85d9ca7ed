/*
 * Carries a group's new name and description for UpdateGroupProperties; both fields are writable.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GroupProperties
    {
        [DataMember]
        public string Name;

        [DataMember]
        public string Description;
    }
}
