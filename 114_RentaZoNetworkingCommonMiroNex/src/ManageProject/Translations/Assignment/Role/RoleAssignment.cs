/*
 * Abstract base of every role assignment, holding only the assignment role.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role
{
  /// <summary>
  /// The KnownType list lets the data contract serializer read and write these six subclasses
  /// through a member typed RoleAssignment. A new subclass needs its own entry here to round-trip.
  /// </summary>
  [DataContract]
  [KnownType(typeof(NoUserAssignment))]
  [KnownType(typeof(SingleUserAssignment))]
  [KnownType(typeof(ChaotsourcingAssignment))]
  [KnownType(typeof(BiddingAssignment))]
  [KnownType(typeof(SubvendorAssignment))]
  [KnownType(typeof(DistributeAssignment))]
  public abstract class RoleAssignment
  {
    [DataMember]
    public AssignmentRole Role { get; set; }
  }
}
