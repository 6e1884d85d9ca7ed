/*
 * Role assignment decided by bidding. It carries the bidding id and status, a bidding deadline
 * separate from the work deadline, the users taking part in the bidding and an optional assigned
 * user.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role
{
  [DataContract]
  public class BiddingAssignment : RoleAssignment
  {
    [DataMember]
    public Guid BiddingGuid { get; set; }
    [DataMember]
    public BiddingStatus BiddingStatus { get; set; }
    [DataMember]
    public DateTime BiddingDeadline { get; set; }
    /// <summary>
    /// Nullable, so the lack of an assigned user is recorded as null rather than as a Guid value.
    /// </summary>
    [DataMember]
    public Guid? AssignedUser { get; set; }
    [DataMember]
    public Guid[] BiddingUsers { get; set; }
    [DataMember]
    public DateTime Deadline { get; set; }
  }
}
