using System;
using System.Linq;
using System.Collections.Generic;
using RentaZo.Common.Job;
using RentaZo.Security;

namespace RentaZo.Networking.Common.ServerProject.ReplaceUser
{
    #region Progress

    /// <summary>
    /// Result of getting projects of a user.
    /// </summary>
    [Serializable]
    [JobResultType]
    public class ProjectOfUser
    {
        /// <summary>User's project guid.</summary>
        public readonly Guid ProjectGuid;

        /// <summary>Invariant role (LPA flags - 8=vendor,4=sup|proj.man.,1=all)</summary>
        public readonly UInt16 Role;

        /// <summary>Project's name.</summary>
        public readonly string ProjectName;

        /// <summary>Project's language code.</summary>
        public readonly string ProjectLanguage;

        /// <summary>Deadline (latest deadline of user's documents)</summary>
        public readonly DateTime LatestDeadline;

        /// <summary>Number of remaining characters.</summary>
        public readonly int RemainingChars;

        /// <summary>Number of remaining words.</summary>
        public readonly int RemainingWords;

        /// <summary>Number of remaining segments.</summary>
        public readonly int RemainingSegments;

        /// <summary>Creates an instance.</summary>
        public ProjectOfUser(Guid projectGuid, UInt16 role, string projectName, string projectLang, DateTime latestDeadline,
            int remainingChars, int remainingWords, int remainingSegments)
        {
            ProjectGuid = projectGuid;
            Role = role;
            ProjectName = projectName;
            ProjectLanguage = projectLang;
            LatestDeadline = latestDeadline;
            RemainingChars = remainingChars;
            RemainingWords = remainingWords;
            RemainingSegments = remainingSegments;
        }

    }

    /// <summary>
    /// Input for replace user
    /// </summary>
    [Serializable]
    public class ReplaceUserParams
    {
        /// <summary>User whose projects/roles you want to replace.</summary>
        public readonly Guid CurrentUser;

        /// <summary>The user that will do the tasks of CurrentUser.</summary>
        public readonly Guid ReplaceWith;

        /// <summary>Projects / roles to be replaced.</summary>
        public readonly ProjectAndRole[] Projects;

        /// <summary>Creates an instance.</summary>
        public ReplaceUserParams(Guid currentUser, Guid replaceWith, IEnumerable<ProjectAndRole> projects)
        {
            CurrentUser = currentUser;
            ReplaceWith = replaceWith;
            // Projects is materialized once into an array; a null sequence throws here.
            Projects = projects.ToArray();
        }
    }

    /// <summary>
    /// A project and a role in it.
    /// </summary>
    [Serializable]
    public class ProjectAndRole
    {
        /// <summary>Project's Guid</summary>
        public readonly Guid ProjectGuid;
        /// <summary>Invariant role (LPA flags - 8=vendor,4=sup|proj.man.,1=all)</summary>
        public readonly UInt16 Role;

        /// <summary>Creates an instance.</summary>
        public ProjectAndRole(Guid projectGuid, UInt16 role)
        {
            ProjectGuid = projectGuid;
            Role = role;
        }
    }
    #endregion

    #region UserInfo

    /// <summary>
    /// Transport class for sending server usernames to the web.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        /// <summary>User guid.</summary>
        public readonly Guid Sid;
        /// <summary>User name.</summary>
        public readonly string UserName;
        /// <summary>User's full name.</summary>
        public readonly string FullName;
        /// <summary>User's source languages, delimited by CommonConstants.CodeSetDelimiter.</summary>
        public readonly string LanguagePairs;
        /// <summary>Origin type</summary>
        public readonly OriginType OriginType;

        /// <summary>
        /// Indicates whether this user is ReplaceUser has been added as a replacement for the
        /// user that has been disabled because of the server-to-server connection configuration.
        /// This way, the web application can hide this users from the list.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public readonly bool IsServer2ServerConnectionUser;

        /// <summary>Creates an instance.</summary>
        public UserInfo(Guid sid, string userName, string fullName, string languagePairs, OriginType originType, bool isServer2ServerConnectionUser)
        {
            Sid = sid;
            UserName = userName;
            FullName = fullName;
            LanguagePairs = languagePairs;
            OriginType = originType;
            IsServer2ServerConnectionUser = isServer2ServerConnectionUser;
        }
    }
    #endregion
}
