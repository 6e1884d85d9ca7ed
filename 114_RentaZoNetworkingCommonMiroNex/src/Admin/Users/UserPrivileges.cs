/*
 * Holds two user editing privileges and can pack them into a bit mask.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class UserPrivileges
    {
        [DataMember]
        public bool CanEditInformation { get; private set; }

        [DataMember]
        public bool CanEditLanguagePairs { get; private set; }

        public UserPrivileges(
            bool canEditInformation,
            bool canEditLanguagePairs)
        {
            CanEditInformation = canEditInformation;
            CanEditLanguagePairs = canEditLanguagePairs;
        }

        /// <summary>
        /// Bit 1 marks information editing and bit 2 marks language pair editing; for example both
        /// true gives 1 | 2 = 3, only language pairs gives 2, and neither gives 0.
        /// </summary>
        public short ToFlags()
        {
            short flags = 0;
            if (CanEditInformation) flags |= 1;
            if (CanEditLanguagePairs) flags |= 2;
            return flags;
        }
    }
}
