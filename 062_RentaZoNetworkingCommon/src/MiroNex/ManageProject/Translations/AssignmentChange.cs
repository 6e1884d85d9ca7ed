/*
 * Translates a client-side assignment choice and a deadline choice into the server's DocAssignment
 * object for one role. Callers build one of the five AssignmentChange subclasses, whose
 * constructors check the user ids, and pass it with a DeadlineChange to the static ToServer
 * method. ToServer chooses the server type from the runtime type of the change. Two private
 * helpers turn the DeadlineChange into a date and a keep-current flag, and each assignment that
 * names users receives both.
 */
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    /// <summary>
    /// The KnownType list lets the data contract serializer send and receive any of the five
    /// subclasses through a field typed as the abstract base. A new subclass needs an entry here
    /// and a branch in ToServer; without the entry it fails to deserialize, and without the branch
    /// it reaches the exception at the end.
    /// </summary>
    [DataContract]
    [KnownType(typeof(NoUserAssignmentChange))]
    [KnownType(typeof(SingleUserAssignmentChange))]
    [KnownType(typeof(DistributeAssignmentChange))]
    [KnownType(typeof(ChaotsourcingAssignmentChange))]
    [KnownType(typeof(BiddingAssignmentChange))]
    public abstract class AssignmentChange
    {
        /// <summary>
        /// Each branch tests the runtime type with is and then casts. roleId is copied unchanged
        /// into every result, and deadlineChange is read only by the branches that name users.
        /// </summary>
        public static DocAssignment ToServer(ushort roleId, AssignmentChange assignmentChange, DeadlineChange deadlineChange)
        {
            if (assignmentChange is NoUserAssignmentChange)
            {
                // This branch never reads deadlineChange, so a null deadline is accepted here,
                // while every other branch throws on it.
                return new NoUserAssignment(roleId);
            }

            if (assignmentChange is SingleUserAssignmentChange)
            {
                var change = assignmentChange as SingleUserAssignmentChange;
                return new SingleUserAssignment()
                    {
                        RoleId = roleId,
                        AssignedUser = change.AssignedUser,
                        Deadline = getDeadline(deadlineChange),
                        KeepCurrentDeadline = getKeepCurrentDeadline(deadlineChange)
                    };
            }

            if (assignmentChange is ChaotsourcingAssignmentChange)
            {
                var change = assignmentChange as ChaotsourcingAssignmentChange;
                return new ChaotsourcingAssignment()
                {
                    RoleId = roleId,
                    AssignedUsers = change.AssignedUsers,
                    Deadline = getDeadline(deadlineChange),
                    KeepCurrentDeadline = getKeepCurrentDeadline(deadlineChange)
                };
            }

            if (assignmentChange is DistributeAssignmentChange)
            {
                var change = assignmentChange as DistributeAssignmentChange;
                // Index 0 exists when the change was made through its constructor, which rejects
                // an empty array. The data contract serializer does not run constructors, so a
                // deserialized instance carries no such guarantee.
                return new SingleUserAssignment()
                {
                    RoleId = roleId,
                    AssignedUser = change.AssignedMebers[0],
                    Deadline = getDeadline(deadlineChange),
                    KeepCurrentDeadline = getKeepCurrentDeadline(deadlineChange)
                };
            }

            if (assignmentChange is BiddingAssignmentChange)
            {
                var change = assignmentChange as BiddingAssignmentChange;
                return new BiddingAssignment()
                {
                    RoleId = roleId,
                    BiddingUsers = change.BiddingUsers,
                    BiddingDeadline = change.BiddingDeadline,
                    Deadline = getDeadline(deadlineChange),
                    KeepCurrentDeadline = getKeepCurrentDeadline(deadlineChange)
                };
            }

            // Reached for a null assignmentChange, because is never matches null, and for any
            // subclass without a branch above.
            throw new ArgumentException("Unknown assignment type");
        }

        /// <summary>
        /// Both deadline kinds yield a date. For example, a KeepCurrentDeadline built with date d
        /// returns d here and true from getKeepCurrentDeadline, while a FixedDeadline with d
        /// returns d and false.
        /// </summary>
        private static DateTime getDeadline(DeadlineChange deadlineChange)
        {
            if (deadlineChange is FixedDeadline)
            {
                return (deadlineChange as FixedDeadline).Deadline;
            }

            if (deadlineChange is KeepCurrentDeadline)
            {
                return (deadlineChange as KeepCurrentDeadline).DeadlineForNewAssignments;
            }

            // A null deadlineChange, or a DeadlineChange subclass other than the two tested, ends
            // here.
            throw new Exception("Unexpected case.");
        }

        /// <summary>
        /// Must recognise the same cases as getDeadline, since both run for each assignment that
        /// names users and either one throwing aborts ToServer.
        /// </summary>
        private static bool getKeepCurrentDeadline(DeadlineChange deadlineChange)
        {
            if (deadlineChange is FixedDeadline)
            {
                return false;
            }

            if (deadlineChange is KeepCurrentDeadline)
            {
                return true;
            }

            throw new Exception("Unexpected case.");
        }
    }

    [DataContract]
    public class NoUserAssignmentChange : AssignmentChange
    {
        public NoUserAssignmentChange()
        {
        }
    }

    [DataContract]
    public class SingleUserAssignmentChange : AssignmentChange
    {
        [DataMember]
        public readonly Guid AssignedUser;

        public SingleUserAssignmentChange(Guid assignedUser)
        {
            // Guid.Empty is rejected, so a default-initialised id cannot pass as a user.
            if (assignedUser == Guid.Empty)
            {
                throw new ArgumentException("Specify the assigned user.", "assignedUser");
            }

            AssignedUser = assignedUser;
        }
    }

    [DataContract]
    public class DistributeAssignmentChange : AssignmentChange
    {
        [DataMember]
        public readonly Guid[] AssignedMebers;

        [DataMember]
        public readonly bool UseWeightedWordCounts;

        public DistributeAssignmentChange(Guid[] assignedMembers, bool useWeightedWordCounts)
        {
            // Rejects a null array, an empty array and any Guid.Empty entry. Duplicate ids are not
            // checked.
            if (assignedMembers == null || assignedMembers.Length == 0 || assignedMembers.Any(u => u == Guid.Empty))
            {
                throw new ArgumentException("Specify the assigned members.", "assignedMembers");
            }

            AssignedMebers = assignedMembers;
            UseWeightedWordCounts = useWeightedWordCounts;
        }
    }

    [DataContract]
    public class ChaotsourcingAssignmentChange : AssignmentChange
    {
        [DataMember]
        public readonly Guid[] AssignedUsers;

        public ChaotsourcingAssignmentChange(Guid[] assignedUsers)
        {
            // Same rule as the other multi-user changes: the array must be non-null and non-empty
            // and hold no Guid.Empty entry.
            if (assignedUsers == null || assignedUsers.Length == 0 || assignedUsers.Any(u => u == Guid.Empty))
            {
                throw new ArgumentException("Specify the assigned users.", "assignedUsers");
            }

            AssignedUsers = assignedUsers;
        }
    }

    [DataContract]
    public class BiddingAssignmentChange : AssignmentChange
    {
        [DataMember]
        public readonly Guid[] BiddingUsers;

        [DataMember]
        public readonly DateTime BiddingDeadline;

        public BiddingAssignmentChange(Guid[] biddingUsers, DateTime biddingDeadline)
        {
            if (biddingUsers == null || biddingUsers.Length == 0 || biddingUsers.Any(u => u == Guid.Empty))
            {
                throw new ArgumentException("Specify the bidding users.", "biddingUsers");
            }

            BiddingUsers = biddingUsers;
            // BiddingDeadline is not checked. ToServer passes it apart from the deadline it
            // derives from the DeadlineChange.
            BiddingDeadline = biddingDeadline;
        }
    }
}
