/*
 * Wraps one alert of a project on the PM dashboard as a bindable view model that offers open,
 * reassign, mail, change-deadline and dismiss actions, with a shared base class for opening the
 * project. A details item keeps its alerts in a list and copies severity and type from the alert
 * it was built from. The constructor that takes a user also records a user or subvendor id, and
 * that id decides whether reassign and mail are enabled. Reassign, mail and change-deadline
 * commands are created the first time their property is read, while DismissCommand and
 * OpenProjectCommand build a new RelayCommand on every read. Dismissing goes through the alert
 * download proxy and then raises Dismissed so a listener can remove the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Interop;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.ProjectList;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.ReassignWizard;
using RentaZo.Security;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    /// <summary>
    /// Severity and type come from a single alert at construction, but alerts is protected, so a
    /// derived class can hold several alerts, and each of them then feeds AlertGuids and the
    /// change-deadline request.
    /// </summary>
    public class AlertsDetailsItemViewModel : AlertsItemViewModelBase
    {
        /// <summary>
        /// Alert type codes for which the change-deadline action is offered; for any other type
        /// isChangeDeadlinePossible returns false and changeDeadline throws.
        /// </summary>
        private const byte DeadlineMissedAlertType = 6;
        private const byte SlowProgressAlertType = 7;

        /// <summary>
        /// Resolved in the protected constructor, which both public constructors chain to, so every
        /// instance has it before dismiss can run.
        /// </summary>
        private readonly IAlertDownloadProxy alertDownloadProxy;

        protected byte severity;
        protected byte type;
        /// <summary>
        /// Null when the item was built without user data, which disables reassign and mail;
        /// isSubvendorRelated marks the id as a subvendor's, which disables them too.
        /// </summary>
        private Guid? userOrSubvendorId;
        private bool isSubvendorRelated;
        protected List<AlertInfo> alerts;

        private ICommand reassignCommand;
        private ICommand sendMailCommand;
        private ICommand changeDeadlineCommand;
        /// <summary>
        /// Starts with the default resource text; isChangeDeadlinePossible may swap in the
        /// subvendor text.
        /// </summary>
        private string changeDeadlineTooltip = RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Alerts.ChangeDeadline.Tooltip");

        protected AlertsDetailsItemViewModel()
        {
            // GetRequiredService throws if no IAlertDownloadProxy is registered, so construction
            // fails instead of a later dismiss.
            alertDownloadProxy = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IAlertDownloadProxy>();
        }

        public AlertsDetailsItemViewModel(AlertInfo alert, ProjectItemViewModel projectData) : this()
        {
            this.projectData = projectData;

            severity = alert.Severity;
            type = alert.AlertType;
            // Capacity of one, since this constructor wraps exactly one alert.
            alerts = new List<AlertInfo>(1) { alert };
        }

        /// <summary>
        /// Chains to the single-alert constructor, then attaches the user or subvendor id.
        /// </summary>
        public AlertsDetailsItemViewModel(AlertInfo alert, ProjectItemViewModel projectData, Guid userOrSubvendorId,
            bool isSubvendorRelated) : this(alert, projectData)
        {
            setUserData(userOrSubvendorId, isSubvendorRelated);
        }

        /// <summary>
        /// Protected so a derived type built through the parameterless constructor can attach the
        /// user later; calling it again overwrites both values.
        /// </summary>
        protected void setUserData(Guid userOrSubvendorId, bool isSubvendorRelated)
        {
            this.userOrSubvendorId = userOrSubvendorId;
            this.isSubvendorRelated = isSubvendorRelated;
        }

        /// <summary>
        /// The title text which can be seen on the GUI
        /// </summary>
        public override string Title { get; set; }

        /// <summary>
        /// The full message text
        /// </summary>
        public string Details { get; set; }

        public byte Severity
        {
            get
            {
                return severity;
            }
        }

        public byte Type
        {
            get
            {
                return type;
            }
        }

        public List<Guid> AlertGuids
        {
            get
            {
                // Maps each alert to its Id in list order, building a new list on every read;
                // alerts with ids A and B give [A, B].
                return alerts.Select(s => s.Id).ToList();
            }
        }

        #region Reassign and Mail Commands (Only applicable for User related alerts)

        /// <summary>
        /// Mirrors the command's predicate as a plain bool for bindings; reading it creates
        /// ReassignCommand if it does not exist yet.
        /// </summary>
        public bool CanReassign
        {
            get
            {
                return ReassignCommand.CanExecute(null);
            }
        }

        public ICommand ReassignCommand
        {
            get
            {
                if (reassignCommand == null)
                {
                    // Enabled only when a user id is present and it is not a subvendor's; reassign
                    // repeats both checks and throws if the command is executed anyway.
                    reassignCommand = new RelayCommand(reassign, () => userOrSubvendorId.HasValue && !isSubvendorRelated);
                }

                return reassignCommand;
            }
        }

        private void reassign()
        {
            if (!userOrSubvendorId.HasValue)
            {
                throw new InvalidOperationException("Reassign called on an alert that doesn't have a user.");
            }
            if (isSubvendorRelated)
            {
                throw new InvalidOperationException("Reassign called on an alert that belongs to a subvendor.");
            }

            // The project id goes into both array arguments; the dialog is modal and is disposed
            // when it closes.
            using (ReplaceUserForm form = new ReplaceUserForm(projectData.ServerAddress, new[] { projectData.Id }, userOrSubvendorId.Value,
                new[] { projectData.Id }))
            {
                form.ShowDialog();
            }
        }

        public bool CanSendMail
        {
            get
            {
                return SendMailCommand.CanExecute(null);
            }
        }

        public ICommand SendMailCommand
        {
            get
            {
                if (sendMailCommand == null)
                {
                    sendMailCommand = new RelayCommand(sendMail, () => userOrSubvendorId.HasValue && !isSubvendorRelated);
                }

                return sendMailCommand;
            }
        }

        private void sendMail()
        {
            if (!userOrSubvendorId.HasValue)
            {
                throw new InvalidOperationException("Send mail called on an alert that doesn't have a user.");
            }
            if (isSubvendorRelated)
            {
                throw new InvalidOperationException("Send mail called on an alert that belongs to a subvendor.");
            }

            // The e-mail address is fetched from the project's server by the stored id, with no
            // remoting GUI behavior, rather than taken from the alert.
            ISecurityManager sm = RemotingObjectFactory.GetSecurityManager(projectData.ServerAddress, Common.Remoting.RemotingGuiBehavior.None);
            UserBriefInfo user = sm.GetUserBriefInfo(new Sid(userOrSubvendorId.Value));

            // A null or empty address raises a UserException with a resource key instead of
            // starting an empty mailto link.
            if (string.IsNullOrEmpty(user.EmailAddress))
            {
                throw new UserException(ExceptionMessageSources.Message, "Dashboard.Alerts.SendMail.UnknownEmail.Message");
            }

            // Passes a mailto URI to Process.Start to begin a message addressed to the user.
            Process.Start(string.Format("mailto:{0}", user.EmailAddress));
        }

        #endregion

        #region Change deadline

        public bool CanChangeDeadline
        {
            get
            {
                // Checks only the alert type, not server info or subvendor status;
                // isChangeDeadlinePossible is the command's fuller test, and reading
                // ChangeDeadlineCommand here creates it if needed.
                return ChangeDeadlineCommand != null && (type == DeadlineMissedAlertType || type == SlowProgressAlertType);
            }
        }

        public ICommand ChangeDeadlineCommand
        {
            get
            {
                if (changeDeadlineCommand == null)
                {
                    // isChangeDeadlinePossible runs whenever CanExecute is evaluated, so it
                    // queries the session manager each time.
                    changeDeadlineCommand = new RelayCommand(changeDeadline, isChangeDeadlinePossible);
                }

                return changeDeadlineCommand;
            }
        }

        /// <summary>
        /// Tooltip text for the ChangeDeadline button.
        /// </summary>
        public string ChangeDeadlineTooltip
        {
            get
            {
                return changeDeadlineTooltip;
            }
            set
            {
                // Set raises PropertyChanged only when the value differs, so a bound tooltip
                // updates when the subvendor text is swapped in.
                Set("ChangeDeadlineTooltip", ref changeDeadlineTooltip, value);
            }
        }

        private bool isChangeDeadlinePossible()
        {
            if (type != DeadlineMissedAlertType && type != SlowProgressAlertType)
            {
                return false;
            }

            // A null server info for the project's address keeps the command disabled.
            ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(projectData.ServerAddress);
            if (serverInfo == null)
            {
                return false;
            }

            // When the server info reports any subvendor type for the user, the command is
            // disabled and, as a side effect of this check, the tooltip changes to the subvendor
            // text.
            if (serverInfo.UserSubVendorType != SubVendorType.None)
            {
                ChangeDeadlineTooltip = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.ChangeDeadline.Subvendor.Tooltip");
                return false;
            }

            return true;
        }

        private void changeDeadline()
        {
            ChangeDeadlineDialog window = new ChangeDeadlineDialog();
            // Parents the WPF dialog to the main application form's handle so it stays above that
            // form while modal.
            WindowInteropHelper interopHelper = new WindowInteropHelper(window);
            interopHelper.Owner = ThreadParentFormHelper.ApplicationMainForm.Handle;

            window.ShowDialog();
            // DialogResult is nullable; both null and false return without sending a request.
            if (!window.DialogResult.GetValueOrDefault())
            {
                return;
            }

            DateTime newDeadline = window.SelectedDate;

            // MinValue counts as no date chosen, even after the dialog was confirmed.
            if (newDeadline == DateTime.MinValue)
            {
                throw new InvalidOperationException("Deadline is not selected");
            }

            List<BatchChangeDeadlineRequestItem> requestedItems = new List<BatchChangeDeadlineRequestItem>();

            BatchChangeDeadlineRequest changeDeadlineRequest;
            // One request item per document to move: for missed deadlines each alert names one
            // document, so two alerts give two items; for slow progress each alert lists documents
            // sharing one role, so one alert with three documents gives three items with the same
            // RoleId.
            if (type == DeadlineMissedAlertType)
            {
                foreach (DeadlineMissedDetails details in alerts.Select(s => s.GetDetails()))
                {
                    requestedItems.Add(new BatchChangeDeadlineRequestItem(details.Document.DocumentOrDivisionGuid,
                        details.Document.DocumentName,
                        details.Document.LanguageCode,
                        details.RoleId));
                }
            }
            else if (type == SlowProgressAlertType)
            {
                foreach (SlowProgressDetails details in alerts.Select(s => s.GetDetails()))
                {
                    foreach (DocumentOrDivisionAlertSourceInfo document in details.Documents)
                    {
                        requestedItems.Add(new BatchChangeDeadlineRequestItem(document.DocumentOrDivisionGuid,
                            document.DocumentName,
                            document.LanguageCode,
                            details.RoleId));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Cannot perform change deadline on this alert type.");
            }

            // The chosen date is converted to UTC before sending, and every item shares this one
            // project id and deadline.
            changeDeadlineRequest = new BatchChangeDeadlineRequest(projectData.Id, newDeadline.ToUniversalTime(), requestedItems.ToArray());

            using (BatchChangeDeadlineClientJob job = new BatchChangeDeadlineClientJob(projectData.ServerAddress, changeDeadlineRequest))
            {
                // Runs the job with a progress form over the main form and returns only after that
                // form closes; the job is disposed afterwards.
                ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ThreadParentFormHelper.ApplicationMainForm);
            }
        }

        #endregion

        #region Dismiss command

        public ICommand DismissCommand
        {
            get
            {
                // Built anew on each read and has no CanExecute predicate, so dismiss is always
                // enabled.
                return new RelayCommand(dismiss);
            }
        }

        private void dismiss()
        {
            // Dismisses every alert id this item holds on the project's server; if the proxy call
            // throws, Dismissed is not raised.
            alertDownloadProxy.DismissAlerts(projectData.ServerAddress, AlertGuids);

            raiseDismissed();
        }

        /// <summary>
        /// Assigned from outside; when it has entries, openProject opens the project focused on
        /// these documents.
        /// </summary>
        public System.Collections.Generic.List<DocumentOrDivisionAlertSourceInfo> AffectedDocuments { get; set; }

        /// <summary>
        /// Raised when the alert is dismissed by the user
        /// </summary>
        public event Action<AlertsDetailsItemViewModel> Dismissed;
        private void raiseDismissed()
        {
            // Checks for subscribers first, since invoking a null event would throw.
            if (Dismissed != null)
            {
                Dismissed(this);
            }
        }

        #endregion

        protected override void openProject()
        {
            // Stays null, not an empty list, when there are no affected documents, which matches
            // the base class call.
            List<Guid> documentOrDivisionGuids = null;
            if (AffectedDocuments != null && AffectedDocuments.Count > 0)
            {
                documentOrDivisionGuids = AffectedDocuments.Select(d => d.DocumentOrDivisionGuid).ToList();
            }

            projectData.CommandHandler.Open(projectData, documentOrDivisionGuids);
        }
    }

    /// <summary>
    /// Base for the alert rows; holds the row's project and routes OpenProjectCommand to the
    /// overridable openProject.
    /// </summary>
    public abstract class AlertsItemViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Must be set by the derived constructor before any command runs, since the commands
        /// dereference it.
        /// </summary>
        protected ProjectItemViewModel projectData;

        #region Properties

        public abstract string Title { get; set; }

        #endregion

        #region Commands

        public ICommand OpenProjectCommand
        {
            get
            {
                // Bound to the virtual openProject, so an override such as the details item's
                // takes effect.
                return new RelayCommand(openProject);
            }
        }

        protected virtual void openProject()
        {
            projectData.CommandHandler.Open(projectData, null);
        }

        #endregion
    }
}
