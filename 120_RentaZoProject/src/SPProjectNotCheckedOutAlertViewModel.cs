/*
 * Presents a project-not-checked-out alert as a fixed localized message, with the user name from
 * the alert details as the second field. It has no sources and no navigation. The source getters
 * return null rather than throwing, and dismissal removes only this alert's id.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    public class SPProjectNotCheckedOutAlertViewModel : SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        private readonly ProjectNotCheckedOutDetails details;

        public SPProjectNotCheckedOutAlertViewModel(AlertInfo alert, DismissAlertsDelegate dismissAlerts)
            : base(null, dismissAlerts)
        {
            // Any other alert type throws before the details are cast.
            if (alert.AlertType != (byte)AlertType.ProjectNotCheckedOut)
                throw new ArgumentException("Invalid alert type.");
            this.alert = alert;
            this.details = (ProjectNotCheckedOutDetails)alert.GetDetails();
        }

        public override byte AlertSeverity
        {
            get { return alert.Severity; }
        }

        public override string Timestamp
        {
            get { return string.Format("{0:g}", alert.TimeStamp.ToLocalTime()); }
        }

        public override bool HasSource
        {
            get { return false; }
        }

        public override string FirstAlertSource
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

        public override List<string> OtherAlertSourceDetails
        {
            get { return null; }
        }

        public override string DetailsField1
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.ProjectNotCheckedOutAlertDetails.Field1"); }
        }

        public override string DetailsField2
        {
            // The user name is shown as stored in the details, without a format string.
            get { return this.details.UserName; }
        }

        public override string DetailsField3
        {
            get { return null; }
        }

        public override bool HasException
        {
            get { return false; }
        }

        protected override void DismissAlerts()
        {
            // Dismisses this alert alone.
            base.dismissAlerts(new List<Guid>() { alert.Id });
        }
    }
}
