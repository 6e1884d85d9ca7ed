using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public enum OriginType
    {
        /// <summary>
        /// The user is locally registered
        /// </summary>
        [EnumMember]
        Local = 0,

        /// <summary>
        /// The user is registered in the Active Directory
        /// </summary>
        [EnumMember]
        AD = 1,

        /// <summary>
        /// SAM and LT carry no description here; keep their numeric values fixed.
        /// </summary>
        [EnumMember]
        SAM = 2,

        [EnumMember]
        LT = 3,

        /// <summary>
        /// The user is created from the desktop app
        /// </summary>
        [EnumMember]
        Desktop = 4,

        /// <summary>
        /// The user is one of the entities that were created from external authorization service.
        /// </summary>
        [EnumMember]
        Oidc = 5

    }
}
