/*
 * Presents an export-delivered-customer-portal-files alert as one fixed localized message with no
 * source documents. Only severity, timestamp and the first details field carry data. Every
 * source-related member returns null or false. No go-to-documents delegate is passed to the base,
 * so dismissing the single alert id is the only action.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    public class SPExportDeliveredCustomerPortalFilesAlertViewModel :
        SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        
        public SPExportDeliveredCustomerPortalFilesAlertViewModel(AlertInfo alert,
            DismissAlertsDelegate dismissAlerts) : base(null, dismissAlerts)
        {
            // Any other alert type throws; no details object is read for this type.
            if (alert.AlertType != (byte)AlertType.ExportDeliveredCustomerPortalFiles)
                throw new ArgumentException("Invalid alert type.");
            this.alert = alert;
        }

        public override byte AlertSeverity
        {
            get { return alert.Severity; }
        }

        public override string DetailsField1
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString(
                "SPAlertsView.ExportDeliveredCustomerPortalFiles.Field1");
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
            get { return null; }
        }

        public override bool HasException
        {
            get { return false; }
        }

        public override bool HasSource
        {
            // With no source, the three source getters return null rather than throwing.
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
            // Local time, general short date/time pattern.
            get { return string.Format("{0:g}", alert.TimeStamp.ToLocalTime()); }
        }

        protected override void DismissAlerts()
        {
            // Dismisses only this alert's id.
            base.dismissAlerts(new List<Guid>() { alert.Id });
        }
    }
}
