/*
 * Holds two separate password rule sets, one for administrators and one for other users, as public
 * serialized fields that stay null until assigned.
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
