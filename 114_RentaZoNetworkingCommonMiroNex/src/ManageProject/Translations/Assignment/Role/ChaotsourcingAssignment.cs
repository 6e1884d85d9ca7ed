/*
 * Role assignment that names several users in an array, with one deadline shared by all of them.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role
{
  [DataContract]
  public class ChaotsourcingAssignment : RoleAssignment
  {
    [DataMember]
    public Guid[] AssignedUsers { get; set; }
    [DataMember]
    public DateTime Deadline { get; set; }
  }
}
