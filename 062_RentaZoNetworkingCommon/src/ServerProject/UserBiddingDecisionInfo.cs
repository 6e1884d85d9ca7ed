/*
 * Serializable record that pairs a user with that user's BiddingUserStatus decision. Both are
 * plain, unvalidated get/set members, and the user stays null until assigned.
 */
using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class UserBiddingDecisionInfo
    {
        private UserInfo user;
        private BiddingUserStatus decision;
        public UserInfo User
        {
            get { return this.user; }
            set { this.user = value; }
        }

        public BiddingUserStatus Decision
        {
            get { return this.decision; }
            set { this.decision = value; }
        }
    }
}
