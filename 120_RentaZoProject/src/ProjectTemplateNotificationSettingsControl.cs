/*
 * Edits the communication part of a project template: two check boxes mirror AllowCommunication
 * and KeepPMsOnCC, and a WPF view hosted in ehSettings lists notification types by group with an
 * on or off value for each. Initialize stores the settings object, and Actualize must come after
 * it because it reads that object to fill the check boxes and build the view model. Edits are
 * written straight into the same settings object, either by the check box handlers or by the view
 * model's callback. That callback adds or removes the type's byte code in DisabledNotifications.
 * UnInit disposes the hosted view.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Common;

namespace RentaZo.Project
{
    public partial class ProjectTemplateNotificationSettingsControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set at the end of the first Actualize; later calls return at once, so the view keeps the
        /// state it was built with.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// True only while Actualize loads values, so the handlers below skip the change events
        /// that the loading itself raises instead of writing the loaded values back.
        /// </summary>
        private bool initializing = false;
        /// <summary>
        /// Every edit made in this control is written to this object.
        /// </summary>
        private TemplateOnlineProjectCommunicationSettings notificationSettings;

        public ProjectTemplateNotificationSettingsControl()
        {
            InitializeComponent();
            // In the designer the constructor stops after building the controls, so no localized
            // texts are loaded there.
            if (DesignHelper.IsDesigning()) return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Must be called before Actualize; it only stores the reference and touches no control.
        /// </summary>
        internal void Initialize(TemplateOnlineProjectCommunicationSettings notificationSettings)
        {
            this.notificationSettings = notificationSettings;
        }

        /// <summary>
        /// Loads the settings into the controls and builds the notification view; its body runs
        /// only once per control instance.
        /// </summary>
        public void Actualize()
        {
            if(initialized)
                return;
            initializing = true;

            // Setting Checked can raise CheckedChanged; with initializing set, the handlers return
            // without writing.
            cbAllowCommunication.Checked = notificationSettings.AllowCommunication;
            cbKeepPMOnCC.Checked = notificationSettings.KeepPMsOnCC;

            // Each entry is true when the type is enabled, meaning its byte code is absent from
            // DisabledNotifications; e.g. if DisabledNotifications holds
            // (byte)NotificationMessageTypes.BidReceived, BidReceived maps to false here and the
            // view shows it as off.
            Dictionary<NotificationMessageTypes, bool> general = new Dictionary<NotificationMessageTypes, bool>
            {
                {NotificationMessageTypes.UserCommunicatedWithYou, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.UserCommunicatedWithYou)},
                {NotificationMessageTypes.CommunicationOnProjectStarted, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.CommunicationOnProjectStarted)}
            };
            Dictionary<NotificationMessageTypes, bool> assignmentWorkflow = new Dictionary<NotificationMessageTypes, bool>
            {
                {NotificationMessageTypes.UserAssignedTo, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.UserAssignedTo)},
                {NotificationMessageTypes.ServerTaskDeclined, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ServerTaskDeclined)},
                {NotificationMessageTypes.ServerTaskMarkedOpenForDelivery, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ServerTaskMarkedOpenForDelivery)},
                {NotificationMessageTypes.ServerTaskMarkedToDo, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ServerTaskMarkedToDo)},
                {NotificationMessageTypes.ServerTaskMarkedOpenForReview, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ServerTaskMarkedOpenForReview)},
                {NotificationMessageTypes.ServerTaskSubmittedForDelivery, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ServerTaskSubmittedForDelivery)},
                {NotificationMessageTypes.ServerTaskNotificationFailed, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ServerTaskNotificationFailed)},
                {NotificationMessageTypes.ServerReminderAboutTaskNotificationFailed, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ServerReminderAboutTaskNotificationFailed)},
                {NotificationMessageTypes.PackageRevoked, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.PackageRevoked)},
                {NotificationMessageTypes.PackageRevokedAfterMissingUpload, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.PackageRevokedAfterMissingUpload)},
                {NotificationMessageTypes.ReviewerNotRentazoUser, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ReviewerNotRentazoUser)}
            };
            Dictionary<NotificationMessageTypes, bool> bidding = new Dictionary<NotificationMessageTypes, bool>
            {
                {NotificationMessageTypes.BiddingDistribution, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingDistribution)},
                {NotificationMessageTypes.BidReceived, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BidReceived)},
                {NotificationMessageTypes.BiddingWon, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingWon)},
                {NotificationMessageTypes.BiddingProjectFinished, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingProjectFinished)},
                {NotificationMessageTypes.BiddingCancelled, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingCancelled)},
                {NotificationMessageTypes.BiddingProjectDeadlineExtended, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingProjectDeadlineExtended)},
                {NotificationMessageTypes.BiddingAgencyEmailSent, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingAgencyEmailSent)},
                {NotificationMessageTypes.BiddingReviewerModified, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingReviewerModified)},
                {NotificationMessageTypes.BiddingWorkflowModified, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.BiddingWorkflowModified)}
            };
            Dictionary<NotificationMessageTypes, bool> chaotosourcing = new Dictionary<NotificationMessageTypes, bool>
            {
                {NotificationMessageTypes.ChaotsourcingDistribution, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ChaotsourcingDistribution)},
                {NotificationMessageTypes.ChaotosourcePackageAwarded, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ChaotosourcePackageAwarded)},
                {NotificationMessageTypes.ChaotosourceProjectFinished, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ChaotosourceProjectFinished)},
                {NotificationMessageTypes.ChaotosourceProjectCanceled, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ChaotosourceProjectCanceled)},
                {NotificationMessageTypes.ChaotosourceProjectDeadlineExtended, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ChaotosourceProjectDeadlineExtended)},
                {NotificationMessageTypes.ChaotosourceAgencyEmailSent, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ChaotosourceAgencyEmailSent)},
                {NotificationMessageTypes.ChaotosourceWorkflowModified, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.ChaotosourceWorkflowModified)}
            };
            Dictionary<NotificationMessageTypes, bool> subvendor = new Dictionary<NotificationMessageTypes, bool>
            {
                {NotificationMessageTypes.SubVendorGroupDistribution, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.SubVendorGroupDistribution)},
                {NotificationMessageTypes.SubvendorBided, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.SubvendorBided)},
                {NotificationMessageTypes.SubvendorPackageAwarded, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.SubvendorPackageAwarded)},
                {NotificationMessageTypes.SubvendorProjectFinished, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.SubvendorProjectFinished)}
            };
            Dictionary<NotificationMessageTypes, bool> automation = new Dictionary<NotificationMessageTypes, bool>
            {
                {NotificationMessageTypes.UploadPackageManually, !notificationSettings.DisabledNotifications.Contains((byte)NotificationMessageTypes.UploadPackageManually)}
            };
            // Keys are localized group titles looked up by resource key, and a group is added only
            // when it holds entries; Dictionary.Add throws ArgumentException if two titles come
            // out identical.
            Dictionary<string, Dictionary<NotificationMessageTypes, bool>> groups = new Dictionary<string, Dictionary<NotificationMessageTypes, bool>>();
            if(general.Count > 0)
                groups.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.General"), general);
            if(assignmentWorkflow.Count > 0)
                groups.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.DocumentAssignmenAndWorkflow"), assignmentWorkflow);
            if(bidding.Count > 0)
                groups.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.BiddingAssignment"), bidding);
            if(chaotosourcing.Count > 0)
                groups.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.ChaotsourcingAssignment"), chaotosourcing);
            if(subvendor.Count > 0)
                groups.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.SubVendorAssignment"), subvendor);
            if (automation.Count > 0)
                groups.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.AutomationRelated"), automation);

            // The view model reports every toggle to handleNotificationSettingsChanged as a
            // message type together with its new on or off value.
            NotificationSettingsViewModel model = new NotificationSettingsViewModel(groups, new NotificationSettingChanged(handleNotificationSettingsChanged), true);
            // Setting the ElementHost child shows the WPF view inside the WinForms layout; the
            // view reaches the model through its DataContext.
            ehSettings.Child = new NotificationSettingsView
            {
                DataContext = model
            };
            // Cleared only after the model and view are built, so any callback raised while
            // building them is ignored as well.
            initialized = true;
            initializing = false;
        }
        /// <summary>
        /// Disposes the hosted WPF view and drops the field, so the notification view cannot be
        /// shown afterwards; meant for when the control is torn down.
        /// </summary>
        public void UnInit()
        {
            ElementHostHelper.DisposeElementHost(ehSettings);
            ehSettings = null;
        }
        
        /// <summary>
        /// Maps a toggle back to the stored codes: on removes the type's byte code, off adds it;
        /// e.g. turning BiddingWon off adds (byte)NotificationMessageTypes.BiddingWon, and turning
        /// it on again removes that code.
        /// </summary>
        private void handleNotificationSettingsChanged(NotificationMessageTypes messageType, bool value)
        {
            if(initializing)
                return;

            if(value)
                notificationSettings.DisabledNotifications.Remove((byte)messageType);
            else
                notificationSettings.DisabledNotifications.Add((byte)messageType);
        }

        /// <summary>
        /// Writes the check box state straight into the settings, except while Actualize is loading
        /// values.
        /// </summary>
        private void cbAllowCommunication_CheckedChanged(object sender, EventArgs e)
        {
            if(initializing)
                return;
            notificationSettings.AllowCommunication = cbAllowCommunication.Checked;
        }
        
        /// <summary>
        /// Same pattern as the communication check box, for KeepPMsOnCC.
        /// </summary>
        private void cbKeepPMOnCC_CheckedChanged(object sender, EventArgs e)
        {
            if(initializing)
                return;
            notificationSettings.KeepPMsOnCC = cbKeepPMOnCC.Checked;
        }
    }
}
