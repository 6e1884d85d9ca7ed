/*
 * Groups several first-accept-failed alerts into one list entry. The constructor checks every
 * alert's type, then casts each alert's details into a parallel list, so documents[i] belongs to
 * alerts[i]. Severity and timestamp come from the first alert, and each source shows a document
 * with its role. Dismissal removes all grouped alert ids, and navigation sends each document guid
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    public class SPFirstAcceptFailedAlertViewModel : SPAlertViewModelBase
    {
        private readonly List<AlertInfo> alerts;
        private readonly List<FirstAcceptFailedDetails> documents;

        public SPFirstAcceptFailedAlertViewModel(List<AlertInfo> alerts, ServerProjectControl.GoToDocumentsDelegate goToDocuments, DismissAlertsDelegate dismissAlerts)
            : base (goToDocuments, dismissAlerts)
        {
            // A single mismatching alert throws before any details are cast; an empty list passes
            // this check, but later getters read index 0.
            if (alerts.Any(a => a.AlertType != (byte)AlertType.FirstAcceptFailed))
                throw new ArgumentException("Invalid alert type.");
            this.alerts = alerts;
            this.documents = new List<FirstAcceptFailedDetails>();
            foreach (AlertInfo alert in alerts)
                this.documents.Add((FirstAcceptFailedDetails)alert.GetDetails());
        }

        public override byte AlertSeverity
        {
            // Only the first alert's severity is used, whatever the others hold.
            get { return alerts[0].Severity; }
        }

        public override string Timestamp
        {
            get { return string.Format("{0:g}", alerts[0].TimeStamp.ToLocalTime()); }
        }

        public override bool HasSource
        {
            get { return true; }
        }

        public override string FirstAlertSource
        {
            get { return GetDocumentOrDivisionDetailsWithRole(documents[0].Document, documents[0].RoleId); }
        }

        public override string OtherAlertSources
        {
            get
            {
                if (documents.Count > 1)
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherDocumentsCaption"), documents.Count() - 1);
                else
                    return null;
            }
        }

        public override bool ShowPlusSign
        {
            get { return documents.Count > 1; }
        }

        public override List<string> OtherAlertSourceDetails
        {
            get
            {
                if (documents.Count > 1)
                {
                    List<string> result = new List<string>();
                    // Index 0 is skipped since FirstAlertSource shows it.
                    for (int i = 1; i < documents.Count; i++)
                        result.Add(GetDocumentOrDivisionDetailsWithRole(documents[i].Document, documents[i].RoleId));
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
                return RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.FirstAcceptFailedAlertDetails.Field1");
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
            // All grouped alerts are dismissed together, not just the first.
            base.dismissAlerts(this.alerts.Select(a => a.Id).ToList());
        }

        protected override void GoToDocuments()
        {
            // Distinct drops repeated guids, so a document that appears in two alerts, e.g. for
            // two roles, is passed once.
            base.goToDocuments(this.documents.Select(d => d.Document.DocumentOrDivisionGuid).Distinct().ToList());
        }
    }
}
