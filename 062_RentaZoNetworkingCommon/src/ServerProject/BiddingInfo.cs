/*
 * Serializable snapshot of a bidding: its status, deadline, an optional DocTaken time and a list
 * of per-user decisions. Every member is a plain get/set pair with no validation. Decisions stays
 * null until assigned, so readers must handle a null list.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class BiddingInfo
    {
        private BiddingStatus status;
        private DateTime deadline;
        private DateTime? docTaken;

        private List<UserBiddingDecisionInfo> decisions;

        public BiddingStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public DateTime Deadline
        {
            get { return this.deadline; }
            set { this.deadline = value; }
        }

        public DateTime? DocTaken
        {
            get { return this.docTaken; }
            set { this.docTaken = value; }
        }

        public List<UserBiddingDecisionInfo> Decisions
        {
            get { return this.decisions; }
            set { this.decisions = value; }
        }
    }
}
