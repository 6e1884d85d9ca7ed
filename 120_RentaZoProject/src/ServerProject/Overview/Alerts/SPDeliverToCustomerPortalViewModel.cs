/*
 * View model for the alert saying that a deliver-to-customer-portal package has been made
 * available. The constructor throws for any other alert type. Severity and timestamp come from the
 * alert, the first details field is a fixed resource text, and the source, exception and other
 * detail members return null or false. Dismissing passes only this alert's id to the delegate
 * given to the constructor.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.Overview.Alerts
{
	public class SPDeliverToCustomerPortalViewModel : SPAlertViewModelBase
	{
		private readonly AlertInfo alert;

		public SPDeliverToCustomerPortalViewModel(AlertInfo alert, DismissAlertsDelegate dismissAlerts)
			: base(null, dismissAlerts)
		{
			if (alert.AlertType != AlertType.DeliverToCustomerPortalPackageHasBeenMadeAvailable)
			{
				throw new ArgumentException("Invalid alert type.");
			}

			this.alert = alert;
		}

		public override byte AlertSeverity
		{
			get { return alert.Severity; }
		}

		public override string DetailsField1
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.DeliverToCustomerPortal.Field1"); }
		}

		public override string DetailsField2
		{
			get { return null; }
		}

		public override string DetailsField3
		{
			get { return null; }
		}

		public override string FirstAlertSource
		{
			get { return null; }
		}

		public override bool HasException
		{
			get { return false; }
		}

		public override bool HasSource
		{
			get { return false; }
		}

		public override List<string> OtherAlertSourceDetails
		{
			get { return null; }
		}

		public override string OtherAlertSources
		{
			get { return null; }
		}

		public override bool ShowPlusSign
		{
			get { return false; }
		}

		public override string Timestamp
		{
			// The "g" format shows the alert time, converted to local time, as a short date and
			// short time in the current culture.
			get { return String.Format("{0:g}", alert.TimeStamp.ToLocalTime()); }
		}

		protected override void DismissAlerts()
		{
			dismissAlerts(new List<Guid> { alert.Id });
		}
	}
}
