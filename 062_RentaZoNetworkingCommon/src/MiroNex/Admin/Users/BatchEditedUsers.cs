/*
 * Describes one batch edit applied to a set of users: which users, and the new package workflow
 * type, privileges, group ids per user, language pairs and user status to apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class BatchEditedUsers
    {
        [DataMember]
        public readonly Guid[] UserIds;

        [DataMember]
        public UserPackageWorkflowType? PackageWorkflowType;

        [DataMember]
        public UserPrivileges Privileges;

        /// <summary>
        /// Both edit modes start as Replace, so a caller that fills only GroupIdsByUserId or
        /// LanguagePairs gets replacement unless it changes the mode.
        /// </summary>
        [DataMember]
        public BatchEditMode GroupIdEditMode = BatchEditMode.Replace;

        [DataMember]
        public Dictionary<Guid, Guid[]> GroupIdsByUserId;

        [DataMember]
        public BatchEditMode LanguagePairEditMode = BatchEditMode.Replace;

        [DataMember]
        public Common.LanguagePair[] LanguagePairs;

        [DataMember]
        public UserStatusWebNext? SelectedNewUserStatus;

        /// <summary>
        /// ToArray copies the ids into a new array, so later changes to the source sequence don't
        /// reach UserIds; a null sequence throws ArgumentNullException.
        /// </summary>
        public BatchEditedUsers(IEnumerable<Guid> userIds)
        {
            UserIds = userIds.ToArray();
        }
    }
}
