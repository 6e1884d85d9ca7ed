/*
 * Holds per-event switches for first-accept emails: distribution, assignment and removal, plus six
 * bidding outcomes. All nine are non-nullable bool, so each value is always true or false.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class FirstAcceptEmails
    {
        [DataMember]
        public bool Distribution = true;
        [DataMember]
        public bool UserAssignedTo = true;
        [DataMember]
        public bool UserTakenFrom = true;
        [DataMember]
        public bool BiddingWon = true;
        [DataMember]
        public bool BiddingLost = true;
        [DataMember]
        public bool BiddingFailed = true;
        [DataMember]
        public bool BiddingExpired = true;
        [DataMember]
        public bool BiddingExpiredPM = true;
        [DataMember]
        public bool BiddingCancelled = true;
        /// <summary>
        /// Each true initializer is replaced by its argument in declaration order. new
        /// FirstAcceptEmails(true, true, true, true, false, true, true, true, true) turns off only
        /// BiddingLost, and a misplaced argument compiles without warning.
        /// </summary>
        public FirstAcceptEmails(bool distribution, bool userAssignedTo, bool userTakenFrom, bool biddingWon, bool biddingLost, bool biddingFailed, bool biddingExpired, bool biddingExpiredPM, bool biddingCancelled)
        {
            Distribution = distribution;
            UserAssignedTo = userAssignedTo;
            UserTakenFrom = userTakenFrom;
            BiddingWon = biddingWon;
            BiddingLost = biddingLost;
            BiddingFailed = biddingFailed;
            BiddingExpired = biddingExpired;
            BiddingExpiredPM = biddingExpiredPM;
            BiddingCancelled = biddingCancelled;
        }
    }
}
