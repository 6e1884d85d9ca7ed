using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.EMailNotification;

namespace RentaZo.Project.ServerProject.EMailNotification
{
	/// <summary>
	/// Written from its callers (DistributionConfirmPage), no part holds it.
	/// Tells what stands in the way of the e-mail distribution of a server project (the
	/// DistributionErrors flags) and whether the mail carries an attachment; its Close link raises
	/// CloseRequested.
	/// </summary>
	internal class DistributionConfirmCtrl : HtmlControl
	{
		/// <summary>
		/// Raised when the user clicks the Close link.
		/// </summary>
		public event EventHandler CloseRequested;

		private readonly ServerProjectDocument spDoc;
		private readonly DistributionErrors currentState;
		private readonly bool hasAttachment;

		public DistributionConfirmCtrl(ServerProjectDocument spDoc, DistributionErrors currentState, bool hasAttachment)
			: base("distributionConfirm")
		{
			this.spDoc = spDoc;
			this.currentState = currentState;
			this.hasAttachment = hasAttachment;
		}

		protected override string EmitHtml()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<div class='section'>");
			if (this.currentState == DistributionErrors.NoError)
			{
				sb.Append(paragraph("The project can be distributed: every document is assigned and every user has an e-mail address."));
			}
			else
			{
				sb.Append(paragraph("The project cannot be distributed yet:"));
				sb.Append("<ul>");
				if ((this.currentState & DistributionErrors.AssignmentError) != 0)
					sb.Append("<li>").Append(WebUtility.HtmlEncode("Some documents have no user assigned.")).Append("</li>");
				if ((this.currentState & DistributionErrors.EmailError) != 0)
					sb.Append("<li>").Append(WebUtility.HtmlEncode("Some users have no valid e-mail address.")).Append("</li>");
				sb.Append("</ul>");
			}
			if (this.hasAttachment)
				sb.Append(paragraph("The notification e-mails carry an attachment."));
			sb.Append("<p><a href='#' id='lnkClose'>").Append(WebUtility.HtmlEncode("Close")).Append("</a></p>");
			sb.Append("</div>");
			return sb.ToString();
		}

		public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
		{
			if (linkId == "lnkClose")
			{
				if (CloseRequested != null)
					CloseRequested(this, EventArgs.Empty);
				return true;
			}
			return base.HandleLinkClick(linkId, e);
		}

		private static string paragraph(string text)
		{
			return "<p>" + WebUtility.HtmlEncode(text) + "</p>";
		}
	}
}
