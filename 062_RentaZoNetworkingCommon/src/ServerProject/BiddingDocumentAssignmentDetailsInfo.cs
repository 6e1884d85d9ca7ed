/*
 * Serializable record of a document role assignment made through bidding. It holds the bidding's
 * guid, status and deadline, an optional single assigned user, and the array of bidding users, and
 * it fills in the DocumentAssignmentInfo overrides. AssignmentEquals compares two such records.
 * The two Convert methods wrap this instance in a persistable or DocAssignment form. The two
 * change methods work out what the assignment becomes when users are removed or remapped, giving a
 * BiddingAssignment, a NoUserAssignment, or null when nothing changes.
 */
using System;
using System.Linq;
using RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable;
using Bridarix.Utils.Utils;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class BiddingDocumentAssignmentDetailsInfo : DocumentAssignmentInfo
    {
        private Guid biddingGuid;
        private BiddingStatus biddingStatus;
        private DateTime biddingDeadline;
        private UserHeaderInfo user;
        /// <summary>
        /// GetBiddingUser, ContainsUser, AssignmentEquals and both change methods iterate this
        /// array directly, so a null array makes them throw NullReferenceException.
        /// </summary>
        private BiddingUser[] biddingUsers;

        public Guid BiddingGuid
        {
            get { return this.biddingGuid; }
            set { this.biddingGuid = value; }
        }

        public BiddingStatus BiddingStatus
        {
            get { return this.biddingStatus; }
            set { this.biddingStatus = value; }
        }

        public DateTime BiddingDeadline
        {
            get { return this.biddingDeadline; }
            set { this.biddingDeadline = value; }
        }

        public UserHeaderInfo AssignedUser
        {
            get { return this.user; }
            set { this.user = value; }
        }

        public BiddingUser[] BiddingUsers 
        { 
            get { return this.biddingUsers; }
            set { this.biddingUsers = value; }
        }

        /// <summary>
        /// Linear scan that returns the first bidding user whose guid matches, or null when none
        /// does; with duplicate guids, later entries are never returned.
        /// </summary>
        public BiddingUser GetBiddingUser(Guid userGuid)
        {
            foreach (BiddingUser bu in this.biddingUsers)
            {
                if (bu.UserGuid == userGuid)
                {
                    return bu;
                }
            }
            return null;
        }

        public bool ContainsUser(Guid userGuid)
        {
            foreach (BiddingUser bu in this.biddingUsers)
            {
                if (bu.UserGuid == userGuid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null user does not give a null result here; it falls back to
        /// ServerProjectTranslationDocInfo2.MultipleUserGuid.
        /// </summary>
        public override Guid? AssignedUserGuid
        {
            get
            {
                if (this.user != null)
                {
                    return this.user.UserGuid;
                }

                return ServerProjectTranslationDocInfo2.MultipleUserGuid;
            }
        }

        /// <summary>
        /// Checks run cheapest-first after the base comparison: type, status, deadline, user count,
        /// then membership; BiddingGuid and AssignedUser are not compared.
        /// </summary>
        public override bool AssignmentEquals(DocumentAssignmentInfo o)
        {
            if (!base.AssignmentEquals(o))
            {
                return false;
            }

            BiddingDocumentAssignmentDetailsInfo assignment = o as BiddingDocumentAssignmentDetailsInfo;
            if (assignment == null)
            {
                return false;
            }

            if (this.BiddingStatus != assignment.BiddingStatus)
            {
                return false;
            }

            if (this.BiddingDeadline != assignment.BiddingDeadline)
            {
                return false;
            }

            if (this.BiddingUsers.Length != assignment.BiddingUsers.Length)
            {
                return false;
            }

            // Only guids are matched, and only from this side into the other; with the equal
            // length above, this treats the two lists as equal sets when neither has duplicate
            // guids.
            foreach (BiddingUser bu in this.BiddingUsers)
            {
                if (assignment.GetBiddingUser(bu.UserGuid) == null)
                {
                    return false;
                }
            }

            return true;
        }

        public override ArchDocumentAssignmentInfo ConvertToPersistable()
        {
            return new ArchBiddingDocumentAssignmentDetailsInfo(this);
        }

        public override DocAssignment ConvertToDocAssignment()
        {
            return new BiddingAssignment(this);
        }

        /// <summary>
        /// Returns null, meaning no change, when none of the bidding users is in the removal set,
        /// even if the assigned user is.
        /// </summary>
        protected override DocAssignment getAssignmentChangeForRemovingUsers(HashSet<Guid> usersToRemove)
        {
            if (!this.BiddingUsers.Any(bu => usersToRemove.Contains(bu.UserGuid)))
            {
                return null;
            }

            // Removing the assigned user unassigns the whole role, even when other bidders remain.
            if (this.AssignedUser != null && usersToRemove.Contains(this.AssignedUser.UserGuid))
            {
                return new NoUserAssignment(this.RoleId);
            }

            // Bidders {A, B} with removal set {A, B} leave zero users, so the role becomes
            // unassigned.
            if (this.BiddingUsers.Count(bu => !usersToRemove.Contains(bu.UserGuid)) == 0)
            {
                return new NoUserAssignment(this.RoleId);
            }

            // Otherwise everything is kept except the removed bidders: bidders {A, B, C} minus {B}
            // gives {A, C}. AssignedUser takes AssignedUserGuid, which is MultipleUserGuid when no
            // single user is set.
            BiddingAssignment assignmentChange = new BiddingAssignment()
            {
                AssignedUser = this.AssignedUserGuid,
                BiddingDeadline = this.BiddingDeadline,
                BiddingGuid = this.BiddingGuid,
                BiddingStatus = this.BiddingStatus,
                BiddingUsers = (from biduser in this.BiddingUsers
                                where !usersToRemove.Contains(biduser.UserGuid)
                                select biduser.UserGuid).ToArray(),
                Deadline = this.Deadline,
                RoleId = this.RoleId
            };

            return assignmentChange;
        }

        public override DocAssignment GetAssignmentChangeForModifyingUsers(Dictionary<Guid, Guid?> usersToModify)
        {
            // The callback gets a map keyed by user guid and a BiddingAssignment that may be null;
            // both come from distinguishRemoveFromModify.
            return distinguishRemoveFromModify<BiddingAssignment>(usersToModify, (usersNotToRemove, assignmentChange) =>
            {
                // When no bidder appears in the map, the incoming change is passed through as is,
                // which may be null.
                if (!this.BiddingUsers.Any(bu => usersNotToRemove.ContainsKey(bu.UserGuid)))
                {
                    return assignmentChange;
                }
                
                // The assigned guid is looked up in the map with itself as the fallback argument;
                // the null test only matters if AssignedUserGuid can be null.
                Guid? newAssignedUser = AssignedUserGuid == null ? null : (Guid?)usersNotToRemove.TryGetValueOrReturn(AssignedUserGuid.Value, AssignedUserGuid.Value);

                // Bidders come from the earlier change when one exists, so remapping builds on the
                // result of any removal step.
                IEnumerable<Guid> usersFromAssignmentChange = assignmentChange != null ? assignmentChange.BiddingUsers : this.BiddingUsers.Select(bu => bu.UserGuid);
                // After mapping, Distinct merges bidders that end up with the same guid, so [C, C]
                // becomes [C].
                var newBiddingUsers = usersFromAssignmentChange.Select(user => (usersNotToRemove.TryGetValueOrReturn(user, user))).Distinct().ToArray();

                BiddingAssignment assignmentChange2 = new BiddingAssignment()
                {
                    AssignedUser = newAssignedUser,
                    BiddingDeadline = this.BiddingDeadline,
                    BiddingGuid = this.BiddingGuid,
                    BiddingStatus = this.BiddingStatus,
                    BiddingUsers = newBiddingUsers,
                    Deadline = this.Deadline,
                    RoleId = this.RoleId
                };

                return assignmentChange2;
            });
        }
    }
}
