/*
 * Serializable pairing of a user with an optional DocumentTaken time. Both stay null until set,
 * and neither is validated.
 */
using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class ChaotsourcingUserStatusInfo
    {
        private UserInfo user;
        private DateTime? documentTaken;

        public UserInfo User
        {
            get { return this.user; }
            set { this.user = value; }
        }

        public DateTime? DocumentTaken
        {
            get { return this.documentTaken; }
            set { this.documentTaken = value; }
        }
    }
}
