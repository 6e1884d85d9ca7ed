/*
 * Per-event switches for mail in the first-accept flow, covering distribution, assignment changes
 * and the outcomes of bidding. Every flag starts as true but is reassigned from its argument by
 * the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class FirstAcceptEmails
    {
        [DataMember]
        public bool Distribution { get; set; } = true;

        [DataMember]
        public bool UserAssignedTo { get; set; } = true;

        [DataMember]
        public bool UserTakenFrom { get; set; } = true;

        [DataMember]
        public bool BiddingWon { get; set; } = true;

        [DataMember]
        public bool BiddingLost { get; set; } = true;

        [DataMember]
        public bool BiddingFailed { get; set; } = true;

        [DataMember]
        public bool BiddingExpired { get; set; } = true;

        /// <summary>
        /// A separate flag from BiddingExpired, so the two expiry notifications can be switched on
        /// and off independently.
        /// </summary>
        [DataMember]
        public bool BiddingExpiredPM { get; set; } = true;

        [DataMember]
        public bool BiddingCancelled { get; set; } = true;

        /// <summary>
        /// Nine bool parameters in a row; their order must match the assignments, because a swap
        /// compiles without warning.
        /// </summary>
        public FirstAcceptEmails(bool distribution, bool userAssignedTo, bool userTakenFrom, bool biddingWon,
            bool biddingLost, bool biddingFailed, bool biddingExpired, bool biddingExpiredPM, bool biddingCancelled)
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
