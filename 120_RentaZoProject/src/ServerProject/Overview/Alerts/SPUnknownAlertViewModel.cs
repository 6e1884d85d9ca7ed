/*
 * Fallback alert view model for alert types that have no dedicated view. It shows the alert's
 * severity, its local timestamp and a first details field that formats the alert type into a
 * resource template. Every other field is null or false. It accepts any alert type and does not
 * override DismissAlerts.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.Overview.Alerts
{
	internal class SPUnknownAlertViewModel : SPAlertViewModelBase
	{
		private readonly AlertInfo alert;

		public SPUnknownAlertViewModel(AlertInfo alert, DismissAlertsDelegate dismissAlerts)
			: base(null, dismissAlerts)
		{
			this.alert = alert;
		}

		public override byte AlertSeverity
		{
			get { return alert.Severity; }
		}

		public override string DetailsField1
		{
			// The template's {0} receives the alert type, so the user sees which type has no
			// dedicated view.
			get { return String.Format(RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.UnknownAlert.Field1"), alert.AlertType); }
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
			get { return String.Format("{0:g}", alert.TimeStamp.ToLocalTime()); }
		}
	}
}
