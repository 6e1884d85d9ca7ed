/*
 * Sorts LT user candidates into three groups: ready to create, to merge with an existing LT user,
 * or dropped. CheckForConflicts asks the server which candidates fail and keeps the rest in
 * UsersReadyToCreate. The caller then takes conflicts one at a time from GetNextConflict and acts
 * on each through CreateLTUserConflict, which calls back into the explicit interface methods.
 * Every resolution that finds its conflict removes it from the shared conflicts list, so
 * GetNextConflict returns null once all are handled.
 */
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.Security;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    class CreateLTUserConflictResolver : IResolverForCreateLTUserConflicts
    {
        private readonly string serverUrl;
        public List<MergeUsersInfo> UsersToMergeInMQS { get; } = new List<MergeUsersInfo>();
        public List<LTUserCandidateForMQSUser> UsersReadyToCreate { get; } = new List<LTUserCandidateForMQSUser>();
        private List<CreateLTUserConflict> conflicts = new List<CreateLTUserConflict>();
        private readonly List<LTUserCandidateForMQSUser> usersToCreate;

        public CreateLTUserConflictResolver(string serverUrl, List<LTUserCandidateForMQSUser> usersToCreate)
        {
            this.serverUrl = serverUrl;
            this.usersToCreate = usersToCreate;
        }

        public void CheckForConflicts()
        {
            // A candidate counts as ready only when no conflict carries its Sid.
            conflicts = getConflictsFromLT(usersToCreate);
            foreach (LTUserCandidateForMQSUser candidate in usersToCreate)
            {
                bool hasConflict = conflicts.Any(e => e.MQUserSid == candidate.MQUserSid);
                if (!hasConflict)
                    UsersReadyToCreate.Add(candidate);
            }
        }

        public CreateLTUserConflict GetNextConflict()
        {
            // Returns the head of the list. Resolutions remove their entry, and a re-failed entry
            // is inserted at index 0.
            return conflicts?.FirstOrDefault();
        }

        /// <summary>
        /// A skipped user is only removed from the list; it goes into neither output list.
        /// </summary>
        void IResolverForCreateLTUserConflicts.SkipUser(Sid userSid)
        {
            var conflict = conflicts.FirstOrDefault(c => c.MQUserSid == userSid);
            if (conflict == null)
                return;
            conflicts.Remove(conflict);
        }

        /// <summary>
        /// An empty username or email leaves the earlier value in place. The edited candidate alone
        /// is checked again on the server. If it still fails, its new error is put at the front so
        /// it is offered next; otherwise the candidate becomes ready to create.
        /// </summary>
        void IResolverForCreateLTUserConflicts.ResolveWithNewProperties(Sid userSid, string username, string email)
        {
            var conflict = conflicts.FirstOrDefault(c => c.MQUserSid == userSid);
            if (conflict == null)
                return;
            if (!string.IsNullOrEmpty(username))
                conflict.Error.UserCandidate.Username = username;
            if (!string.IsNullOrEmpty(email))
                conflict.Error.UserCandidate.Email = email;
            var errorAfterChange = RemotingObjectFactory.GetServerLTManager(serverUrl).CanCreateUsersInLT(new LTUserCandidate[] { conflict.Error.UserCandidate })
                .FirstOrDefault();
            conflicts.Remove(conflict);
            if (errorAfterChange != null)
                conflicts.Insert(0, new CreateLTUserConflict(this, conflict.MQUserSid, errorAfterChange));
            else
                UsersReadyToCreate.Add(new LTUserCandidateForMQSUser(conflict.MQUserSid, conflict.Error.UserCandidate));
        }
        /// <summary>
        /// Every conflict that names the same LT user (same LTID) is stamped with this candidate's
        /// username as MergedWithUsername, so later conflicts against that LT user carry the
        /// username it was already merged with.
        /// </summary>
        void IResolverForCreateLTUserConflicts.ResolveWithMerge(Sid userSid, ConflictingLTUser conflictingLTUser)
        {
            var conflict = conflicts.FirstOrDefault(c => c.MQUserSid == userSid);
            if (conflict == null)
                return;
            conflicts.Where(e => e.Error.ConflictingLTUser.LTID == conflictingLTUser.LTID)
                .ToList().ForEach(e => e.Error.MergedWithUsername = conflict.Error.UserCandidate.Username);
            UsersToMergeInMQS.Add(new MergeUsersInfo(userSid, conflictingLTUser));
            conflicts.Remove(conflict);
        }

        /// <summary>
        /// All candidates are checked in one server call. Each returned error is tied back to its
        /// candidate by username, and the first candidate with that username supplies the Sid.
        /// </summary>
        private List<CreateLTUserConflict> getConflictsFromLT(List<LTUserCandidateForMQSUser> candidatesToCheck)
        {
            var conflictsFromLT = RemotingObjectFactory.GetServerLTManager(serverUrl)
                .CanCreateUsersInLT(candidatesToCheck.Select(c => c.LTUserCandidate).ToArray());
            List<CreateLTUserConflict> result = new List<CreateLTUserConflict>();
            foreach (CreateLTUserError error in conflictsFromLT)
            {
                var candidate = candidatesToCheck.First(c => c.LTUserCandidate.Username == error.UserCandidate.Username);
                result.Add(new CreateLTUserConflict(this, candidate.MQUserSid, error));
            }
            return result;
        }
    }
}
