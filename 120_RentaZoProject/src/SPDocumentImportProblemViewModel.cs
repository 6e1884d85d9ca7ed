/*
 * Presents one document-import-problem alert in the alert list by mapping its details onto the
 * fields of the base alert view model. The constructor rejects any other alert type and casts the
 * details once, so every getter reads them directly. No go-to-documents delegate is passed to the
 * base. The source line shows the file path with its target language codes, the details fields
 * give the failed action and a localized error message, and the raw exception text is offered only
 * when the problem id is zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    public class SPDocumentImportProblemViewModel : SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        private readonly DocumentImportProblemAlertDetails details;

        public SPDocumentImportProblemViewModel(AlertInfo alert, DismissAlertsDelegate dismissAlerts)
            : base(null, dismissAlerts)
        {
            // AlertType is stored as a byte, so the enum is cast for the comparison; the check
            // runs before the details are cast.
            if (alert.AlertType != (byte)AlertType.DocumentImportProblem)
                throw new ArgumentException("Invalid alert type.");
            this.alert = alert;
            this.details = (DocumentImportProblemAlertDetails)alert.GetDetails();
        }

        public override byte AlertSeverity
        {
            get { return alert.Severity; }
        }

        public override string Timestamp
        {
            // The stored timestamp is converted to local time and formatted with the general short
            // date/time pattern "g".
            get { return string.Format("{0:g}", alert.TimeStamp.ToLocalTime()); }
        }

        public override bool HasSource
        {
            get { return true; }
        }

        public override string FirstAlertSource
        {
            // E.g. path a.docx with codes de and fr gives "a.docx (de, fr)".
            get { return string.Format("{0} ({1})", details.SourceFilePath, string.Join(", ", details.TargetLangCodes)); }
        }

        public override string FirstAlertSourceFullPath
        {
            get { return details.SourceFilePath; }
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
            get
            {
                // Each of the three import actions picks its own localized task text; any other
                // action leaves the field null.
                if (this.details.ImportAction == DocumentImportProblemAlertDetails.ImportActions.ImportAsNew)
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentImportProblem.ImportFailed.TaskDescription");
                else if (this.details.ImportAction == DocumentImportProblemAlertDetails.ImportActions.Reimport)
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentImportProblem.ReimportFailed.TaskDescription");
                else if (this.details.ImportAction == DocumentImportProblemAlertDetails.ImportActions.Update)
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentImportProblem.UpdateFailed.TaskDescription");
                else
                    return null;
            }
        }

        public override string DetailsField2
        {
            get { return DocumentImportProblemIdentifiers.GetLocalizedErrorMessage(this.details.ProblemId); }
        }

        public override string DetailsField3
        {
            get { return null; }
        }

        public override bool HasException
        {
            get 
            {
                // True only for problem id 0 with non-empty exception text, which is the case
                // where ShowError has text to display.
                return this.details.ProblemId == 0 &&
                    !string.IsNullOrEmpty(this.details.Exception);
            }
        }

        protected override void ShowError()
        {
            // The using block disposes the form once the modal dialog closes.
            using (ServerProject.Overview.ShowEventExceptionForm form = new ServerProject.Overview.ShowEventExceptionForm(this.details.Exception))
            {
                form.ShowDialog();
            }
        }

        protected override void DismissAlerts()
        {
            // Only this alert's id is passed, as a one-element list.
            base.dismissAlerts(new List<Guid>() { alert.Id });
        }
    }
}
