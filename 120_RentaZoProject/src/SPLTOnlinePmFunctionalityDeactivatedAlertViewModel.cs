/*
 * Presents a single LTOnlinePmFunctionalityDeactivated alert as one localized message without
 * sources or navigation. HasSource and ShowPlusSign return false. The three source getters throw a
 * NullReferenceException instead of returning a value. Dismissal removes only this alert's id.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Job;

namespace RentaZo.Project
{
    internal class SPLTOnlinePmFunctionalityDeactivatedAlertViewModel : SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        private readonly LTOnlinePmFunctionalityDeactivatedAlertDetails details;

        public SPLTOnlinePmFunctionalityDeactivatedAlertViewModel(AlertInfo alert, DismissAlertsDelegate dismissAlerts)
            : base(null, dismissAlerts)
        {
            // Any other alert type throws before the details cast.
            if (alert.AlertType != (byte)AlertType.LTOnlinePmFunctionalityDeactivated)
                throw new ArgumentException("Invalid alert type.");
            this.alert = alert;
            this.details = (LTOnlinePmFunctionalityDeactivatedAlertDetails)alert.GetDetails();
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
            // throw null raises a NullReferenceException on every read; HasSource returning false
            // marks that this alert has no source.
            get { throw null; }
        }

        public override string OtherAlertSources
        {
            get { throw null; }
        }

        public override bool ShowPlusSign
        {
            get
            {
                return false;
            }
        }

        public override List<string> OtherAlertSourceDetails
        {
            get { throw null; }
        }

        public override string DetailsField1
        {
            get {
                // The message is fixed text and takes no format arguments.
                return RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.LTOnlinePmFunctionalityDeactivated.Field1");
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

        public override bool HasException
        {
            get { return false; }
        }

        protected override void DismissAlerts()
        {
            // One-element list holding this alert's id.
            base.dismissAlerts(new List<Guid>() { alert.Id });
        }
    }
}
