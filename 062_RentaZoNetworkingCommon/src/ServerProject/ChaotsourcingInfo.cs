/*
 * Serializable holder of per-user status entries. The constructor creates an empty list, so
 * UserStatuses is non-null unless a caller assigns null through the setter.
 */
using System.Collections.Generic;
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class ChaotsourcingInfo
    {
        public ChaotsourcingInfo()
        {
            this.userStatuses = new List<ChaotsourcingUserStatusInfo>();
        }

        private List<ChaotsourcingUserStatusInfo> userStatuses;
        public List<ChaotsourcingUserStatusInfo> UserStatuses
        {
            get { return this.userStatuses; }
            set { this.userStatuses = value; }
        }
    }
}
