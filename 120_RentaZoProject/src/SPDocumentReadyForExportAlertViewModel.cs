/*
 * Presents one document-ready-for-export alert whose details list one or more documents or
 * divisions. The first entry is shown as the source. The rest are summed up in a count caption and
 * listed in full when expanded. Navigation passes every listed guid to the go-to-documents
 * delegate, and dismissal removes only this alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    public class SPDocumentReadyForExportAlertViewModel : SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        private readonly DocumentReadyForExportDetails details;

        public SPDocumentReadyForExportAlertViewModel(AlertInfo alert, ServerProjectControl.GoToDocumentsDelegate goToDocuments, DismissAlertsDelegate dismissAlerts)
            : base(goToDocuments, dismissAlerts)
        {
            if (alert.AlertType != (byte)AlertType.DocumentReadyForExport)
                throw new ArgumentException("Invalid alert type.");
            this.alert = alert;
            // The details are cast once here and then read by every getter below.
            this.details = (DocumentReadyForExportDetails)alert.GetDetails();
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
            // Reads index 0, so the details must hold at least one document.
            get { return GetDocumentOrDivisionDetails(details.Documents[0]); }
        }

        public override string OtherAlertSources
        {
            get
            {
                // E.g. with 4 documents the caption is formatted with 3, the number not already
                // shown as the first source.
                if (details.Documents.Count > 1)
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherDocumentsCaption"), details.Documents.Count() - 1);
                else
                    return null;
            }
        }

        public override bool ShowPlusSign
        {
            // The plus sign appears exactly when OtherAlertSourceDetails returns a non-null list.
            get { return details.Documents.Count > 1; }
        }

        public override List<string> OtherAlertSourceDetails
        {
            get
            {
                if (details.Documents.Count > 1)
                {
                    List<string> result = new List<string>();
                    // Starts at 1 because FirstAlertSource already shows index 0.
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
                return RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.DocumentReadyForExportAlertDetails.Field1");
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
            base.dismissAlerts(new List<Guid>() { alert.Id });
        }

        protected override void GoToDocuments()
        {
            // Guids are passed in list order, with repeats kept.
            base.goToDocuments(this.details.Documents.Select(d => d.DocumentOrDivisionGuid).ToList());
        }
    }
}
