/*
 * Role assignment with an array of assigned users and a single deadline, the same members as
 * ChaotsourcingAssignment.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role
{
  [DataContract]
  public class DistributeAssignment : RoleAssignment
  {
    [DataMember]
    public Guid[] AssignedUsers { get; set; }
    [DataMember]
    public DateTime Deadline { get; set; }
  }
}
