/*
 * Presents one automation alert about corpora as an alert row. The constructor rejects any other
 * alert type and reads the alert's details once, and every property is then derived from those
 * details. The first corpus name becomes the main source; the remaining corpora are counted and
 * listed separately. The action type, problem id and trigger type become the three detail lines.
 * The row passes null for navigation and overrides only showing the exception text and dismissing
 * its own alert.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project
{
    public class SPAutomationCorpusAlertViewModel : SPAlertViewModelBase
    {
        private readonly AlertInfo alert;
        private readonly AutomationCorpusAlertDetails details;

        public SPAutomationCorpusAlertViewModel(AlertInfo alert, DismissAlertsDelegate dismissAlerts)
          : base(null, dismissAlerts)
        {
            // The type check runs before the details cast, so a wrong alert type fails here with
            // ArgumentException.
            if (alert.AlertType != AlertTypes.AutomationCorpusAlert) { throw new ArgumentException("Invalid alert type."); }

            this.alert = alert;
            this.details = (AutomationCorpusAlertDetails)alert.GetDetails();
        }

        public override byte AlertSeverity
        {
            get { return alert.Severity; }
        }
        public override string Timestamp
        {
            // The timestamp is converted to local time and formatted with the general short date
            // and time pattern.
            get { return string.Format("{0:g}", alert.TimeStamp.ToLocalTime()); }
        }
        public override bool HasSource
        {
            get
            {
                // With no corpora, HasSource is false and FirstAlertSource is null.
                return details.Corpora.Count > 0;
            }
        }
        public override string FirstAlertSource
        {
            get
            {
                if (details.Corpora.Count > 0)
                {
                    return details.Corpora[0].CorpusName;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// With three corpora the caption is formatted with 2, the number of corpora after the
        /// first. With one or none it is null, and ShowPlusSign is false.
        /// </summary>
        public override string OtherAlertSources
        {
            get
            {
                if (details.Corpora.Count > 1)
                {
                    return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherCorporaCaption"), details.Corpora.Count() - 1);

                }
                else
                {
                    return null;
                }
            }
        }
        public override bool ShowPlusSign
        {
            get
            {
                return details.Corpora.Count > 1;
            }
        }
        /// <summary>
        /// Lists corpus names from the second one on, so corpora A, B and C give [B, C]. The result
        /// is null rather than an empty list when there is at most one corpus.
        /// </summary>
        public override List<string> OtherAlertSourceDetails
        {
            get
            {
                if (details.Corpora.Count > 1)
                {
                    var result = new List<string>();
                    for (int i = 1; i < details.Corpora.Count; i++)
                    {
                        result.Add(details.Corpora[i].CorpusName);
                    }
                    return result;
                }
                else
                {
                    return null;
                }
            }
        }
        public override string DetailsField1
        {
            get
            {
                // An Unknown action type makes DetailsField1 null; any other type fills the
                // caption with its localized name.
                if ((AutomatedActionTypes)details.ActionType != AutomatedActionTypes.Unknown)
                {
                    return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.AutomationAlertDetails.Field1"), ((AutomatedActionTypes)details.ActionType).LocalizedName());
                }
                else
                {
                    return null;
                }
            }
        }
        public override string DetailsField2
        {
            get
            {
                return AutomationProblemIdentifiers.GetLocalizedErrorMessage(details.ProblemId);
            }
        }
        /// <summary>
        /// As with DetailsField1, an Unknown trigger gives null instead of a localized name.
        /// </summary>
        public override string DetailsField3
        {
            get
            {
                if ((AutomatedActionTriggers)details.TriggerType != AutomatedActionTriggers.Unknown)
                {
                    return ((AutomatedActionTriggers)details.TriggerType).LocalizedName();
                }
                else
                {
                    return null;
                }
            }
        }
        public override bool HasException
        {
            get
            {
                // The error dialog receives this raw exception text and is disposed when it
                // closes.
                return !string.IsNullOrEmpty(details.Exception);
            }
        }
        protected override void ShowError()
        {
            using (ServerProject.Overview.ShowEventExceptionForm frm = new ServerProject.Overview.ShowEventExceptionForm(details.Exception))
            {
                frm.ShowDialog();
            }
        }

        protected override void DismissAlerts()
        {
            // Only this alert's own id is dismissed, after which the owning list reloads all rows.
            dismissAlerts(new List<Guid>() { alert.Id });
        }
    }
}
