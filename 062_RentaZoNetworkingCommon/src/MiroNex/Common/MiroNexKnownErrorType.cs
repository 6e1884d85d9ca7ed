using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    /// <summary>
    /// Errors known to the web client, so it can react to them specifically.
    /// </summary>
    [DataContract]
    public enum MiroNexKnownErrorType
    {
        /// <summary>
        /// There's an issue with the provided password of the currently logged in user.
        /// </summary>
        [EnumMember]
        InvalidCurrentPassword = 0
    }

}
