using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role
{
  /// <summary>
  /// Role handed to a subvendor group, identified by Guid.
  /// </summary>
  [DataContract]
  public class SubvendorAssignment : RoleAssignment
  {
    [DataMember]
    public Guid SubvendorGroup { get; set; }
    [DataMember]
    public DateTime Deadline { get; set; }
  }
}
