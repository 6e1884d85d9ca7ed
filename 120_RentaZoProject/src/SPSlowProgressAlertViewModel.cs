/*
 * Presents one slow-progress alert whose details list one or more documents or divisions plus a
 * role id and a user name. The first document is the source; the rest go into a count caption and
 * an expandable list. The second details field picks a localized message by role id and fills in
 * the user name. Navigation passes all document guids, and dismissal removes only this alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    public class SPSlowProgressAlertViewModel : SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        private readonly SlowProgressDetails details;

        public SPSlowProgressAlertViewModel(AlertInfo alert, ServerProjectControl.GoToDocumentsDelegate goToDocuments, DismissAlertsDelegate dismissAlerts)
            : base(goToDocuments, dismissAlerts)
        {
            if (alert.AlertType != (byte)AlertType.SlowProgress)
                throw new ArgumentException("Invalid alert type.");
            this.alert = alert;
            // The details are cast once and read by the getters below.
            this.details = (SlowProgressDetails)alert.GetDetails();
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
            get { return true; }
        }

        public override string FirstAlertSource
        {
            // Reads index 0, so the details must list at least one document.
            get { return GetDocumentOrDivisionDetails(details.Documents[0]); }
        }

        public override string OtherAlertSources
        {
            get
            {
                if (details.Documents.Count > 1)
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherDocumentsCaption"), details.Documents.Count() - 1);
                else
                    return null;
            }
        }


        public override bool ShowPlusSign
        {
            get
            {
                return details.Documents.Count > 1;
            }
        }

        public override List<string> OtherAlertSourceDetails
        {
            get
            {
                if (details.Documents.Count > 1)
                {
                    List<string> result = new List<string>();
                    // Index 0 is skipped because FirstAlertSource already shows it.
                    for (int i = 1; i < details.Documents.Count; i++)
                        result.Add(GetDocumentOrDivisionDetails(details.Documents[i]));
                    return result;
                }
                else
                    return null;
            }
        }

        public override string DetailsField1
        {
            get
            {
                return RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.SlowProgressAlertDetails.Field1");
            }
        }

        public override string DetailsField2
        {
            get {
                // Role ids 1000, 2000 and 3000 each select their own format string, with the user
                // name as {0}; any other role id leaves the field null.
                switch (details.RoleId)
                {
                    case 1000:
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.SlowProgressAlertDetails.TR.Field2"), details.UserName);
                    case 2000:
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.SlowProgressAlertDetails.R1.Field2"), details.UserName);
                    case 3000:
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.SlowProgressAlertDetails.R2.Field2"), details.UserName);
                    default:
                        return null;
                }
            }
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
            base.dismissAlerts(new List<Guid>() { alert.Id });
        }

        protected override void GoToDocuments()
        {
            // Guids go in list order, repeats kept, unlike the first-accept-failed alert, which
            // applies Distinct.
            base.goToDocuments(this.details.Documents.Select(d => d.DocumentOrDivisionGuid).ToList());
        }
    }
}
