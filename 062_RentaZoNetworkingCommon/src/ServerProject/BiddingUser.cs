using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A user taking part in a bidding, with the user's decision.
    /// </summary>
    [Serializable]
    public class BiddingUser
    {
        private Guid userGuid;
        private BiddingUserStatus status;

        public Guid UserGuid
        {
            get { return userGuid; }
            set { userGuid = value; }
        }

        public BiddingUserStatus Status
        {
            get { return status; }
            set { status = value; }
        }
    }
}
