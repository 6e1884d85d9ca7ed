/*
 * Serializable, immutable triple of a user Guid, user name and email address, fixed by the
 * constructor without validation.
 */
using System;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class UserBriefInfo
    {
        public readonly Guid UserGuid;
        public readonly string UserName;
        public readonly string EmailAddress;

        public UserBriefInfo(Guid userGuid, string userName, string emailAddress)
        {
            UserGuid = userGuid;
            UserName = userName;
            EmailAddress = emailAddress;
        }
    }
}
