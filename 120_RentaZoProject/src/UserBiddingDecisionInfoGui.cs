/*
 * Adapts a UserBiddingDecisionInfo for display. Status and StatusTooltip come from the wrapped
 * user and UserName passes straight through. Decision turns the bidding status into localized
 * text.
 */
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls.Security;
using System;
using System.Drawing;
using System.Text;
using RentaZo.Common;

namespace RentaZo.Project
{
	public class UserBiddingDecisionInfoGui
	{
		private UserBiddingDecisionInfo decisionInfo;

		public UserBiddingDecisionInfoGui(UserBiddingDecisionInfo decisionInfo)
		{
			this.decisionInfo = decisionInfo;
		}

		public Image Status
		{
			get { return this.decisionInfo.User.GetStatusImage(); }
		}

		public string StatusTooltip
		{
			get { return this.decisionInfo.User.GetStatusString(); }
		}

		public string UserName
		{
			get { return decisionInfo.User.UserName; }
		}

		/// <summary>
		/// NotDecided maps to an empty string, and Rejected and Accepted map to resource strings
		/// looked up on each read. Any other status value throws, so a new enum member needs a case
		/// here.
		/// </summary>
		public string Decision
		{
			get
			{
				string result;
				switch (decisionInfo.Decision)
				{
					case BiddingUserStatus.NotDecided:
						result = string.Empty;
						break;
					case BiddingUserStatus.Rejected:
						result = RentaZoResourceManager.Instance.GetString("BiddingStatusForm.BiddingDecision.Declined");
						break;
					case BiddingUserStatus.Accepted:
						result = RentaZoResourceManager.Instance.GetString("BiddingStatusForm.BiddingDecision.Won");
						break;
					default:
						throw new ApplicationException("Unexpected case");
				}
				return result;
			}
		}
	}
}
