/*
 * Presents a new-customer-portal-project alert as one fixed localized message. It reads no
 * details, has no sources and no navigation, since the base gets no go-to-documents delegate. The
 * three source getters throw a NullReferenceException rather than returning null. Dismissal
 * removes only this alert's id.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Job;

namespace RentaZo.Project
{
    public class SPNewCustomerPortalProjectAlertViewModel : SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        
        public SPNewCustomerPortalProjectAlertViewModel(AlertInfo alert,
            DismissAlertsDelegate dismissAlerts) : base(null, dismissAlerts)
        {
            // Any other alert type throws here.
            if (alert.AlertType != (byte)AlertType.NewCustomerPortalProject)
                throw new ArgumentException("Invalid alert type.");
            this.alert = alert;
        }

        public override byte AlertSeverity
        {
            get { return alert.Severity; }
        }

        public override string DetailsField1
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.NewCustomerPortalProject.Field1");
            }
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
            // throw null throws a NullReferenceException on any read; HasSource is false for this
            // alert.
            get { throw null; }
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
            get { throw null; }
        }

        public override string OtherAlertSources
        {
            get { throw null; }
        }

        public override bool ShowPlusSign
        {
            get { return false; }
        }

        public override string Timestamp
        {
            // Local time, general short date/time pattern.
            get { return string.Format("{0:g}", alert.TimeStamp.ToLocalTime()); }
        }

        protected override void DismissAlerts()
        {
            // Only this single alert's id is dismissed.
            base.dismissAlerts(new List<Guid>() { alert.Id });
        }
    }
}
