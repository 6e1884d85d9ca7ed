/*
 * Holds separate password rules for admins and for everyone else; both fields are writable and
 * stay null until set, since there is no constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
    [DataContract]
    public class StrongPasswordRequirementContainer
    {
        [DataMember]
        public StrongPasswordRequirements RequirementsForAdmins;

        [DataMember]
        public StrongPasswordRequirements RequirementsForOthers;
    }
}
