using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role
{
  /// <summary>
  /// Exactly one user, with a deadline.
  /// </summary>
  [DataContract]
  public class SingleUserAssignment : RoleAssignment
  {
    [DataMember]
    public Guid AssignedUser { get; set; }
    [DataMember]
    public DateTime Deadline { get; set; }
  }
}
