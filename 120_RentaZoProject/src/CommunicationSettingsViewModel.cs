/*
 * Builds the communication settings view model for a server project. It sorts the project's
 * notification message settings into titled groups, hands them to a NotificationSettingsViewModel,
 * and exposes project-level switches that read and write the document directly. Every setter
 * writes into document.ServerProjectDetailedInfo and then calls document.SetChangedFlag, passing
 * either this view model or the NotificationSettings object. Single notification rows report back
 * through handleNotificationSettingsChanged, while SendEmailNotifications changes every row at
 * once. The constructor reads the message settings only once, and the grouped values are bool
 * copies taken at that time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;

namespace RentaZo.Project
{
    internal class CommunicationSettingsViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
    {
        /// <summary>
        /// Shared by every property: getters read from it and setters write into it before flagging
        /// it as changed.
        /// </summary>
        private readonly RentaZo.Project.ServerProjectDocument document;
        /// <summary>
        /// Built once in the constructor from the grouped settings and exposed unchanged through
        /// NotificationSettings.
        /// </summary>
        private readonly NotificationSettingsViewModel notificationSettingsViewModel;

        public CommunicationSettingsViewModel(ServerProjectDocument document)
        {
            this.document = document;
            // Each group maps a message type to its enabled flag. The switch below puts each
            // setting into at most one group, and some settings into none.
            Dictionary<NotificationMessageTypes, bool> managementMessageTypes = new Dictionary<NotificationMessageTypes, bool>();
            Dictionary<NotificationMessageTypes, bool> assignmentMessageTypes = new Dictionary<NotificationMessageTypes, bool>();
            Dictionary<NotificationMessageTypes, bool> biddingMessageTypes = new Dictionary<NotificationMessageTypes, bool>();
            Dictionary<NotificationMessageTypes, bool> chaotMessageTypes = new Dictionary<NotificationMessageTypes, bool>();
            Dictionary<NotificationMessageTypes, bool> scheduleSettings = new Dictionary<NotificationMessageTypes, bool>();
            Dictionary<NotificationMessageTypes, bool> automationSettings = new Dictionary<NotificationMessageTypes, bool>();
            Dictionary<NotificationMessageTypes, bool> otherMessageTypes = new Dictionary<NotificationMessageTypes, bool>();

            foreach (var setting in document.ServerProjectDetailedInfo.NotificationSettings.MessageSettings)
            {
                switch (setting.Key)
                {
                    // Example: a FilesAdded entry with value true goes into the management group
                    // and later appears under the General group title.
                    case NotificationMessageTypes.FilesAdded:
                    case NotificationMessageTypes.DocumentDeleted:
                        managementMessageTypes.Add(setting.Key, setting.Value);
                        break;

                    case NotificationMessageTypes.UserAssignedTo:
                    case NotificationMessageTypes.UserTakenFrom:
                    case NotificationMessageTypes.CommentToAssignmentAdded:
                    case NotificationMessageTypes.CommentInTaskCommentListDeleted:
                    case NotificationMessageTypes.WorkflowStatusChanged:
                    case NotificationMessageTypes.DeadlineChanged:
                    case NotificationMessageTypes.NewMessageReceived:
                    case NotificationMessageTypes.DocumentAssignmentChanged:
                    case NotificationMessageTypes.TargetConditionsNotification:
                        assignmentMessageTypes.Add(setting.Key, setting.Value);
                        break;

                    case NotificationMessageTypes.BiddingDistribution:
                    case NotificationMessageTypes.BiddingUserTakenFrom:
                    case NotificationMessageTypes.BiddingAssignmentClarificationRequested:
                    case NotificationMessageTypes.BiddingAssignmentClarified:
                    case NotificationMessageTypes.BiddingAssignmentOffered:
                    case NotificationMessageTypes.BiddingAssignmentDeclined:
                    case NotificationMessageTypes.BiddingAssignmentAccepted:
                    case NotificationMessageTypes.BiddingAssignmentReverted:
                    case NotificationMessageTypes.BiddingAssignmentReturnedToVendorCM:
                        biddingMessageTypes.Add(setting.Key, setting.Value);
                        break;

                    case NotificationMessageTypes.ChaotsourcingDistribution:
                    case NotificationMessageTypes.ChaotsourcingUserDeliver:
                    case NotificationMessageTypes.ChaoticContentAssignmentContinued:
                    case NotificationMessageTypes.ChaoticContentAssignmentPauaseDnied:
                    case NotificationMessageTypes.ChaoticContentAssignmentPauaseGranted:
                    case NotificationMessageTypes.ChaoticContentAssignmentPaused:
                    case NotificationMessageTypes.ChaoticContentAssignmentPauseRequested:
                        chaotMessageTypes.Add(setting.Key, setting.Value);
                        break;

                    case NotificationMessageTypes.PackageCreated:
                    // Package types join the assignment group only when the project allows package
                    // creation. Otherwise they fall into no group, and no row is shown for them.
                    case NotificationMessageTypes.PackageContentChanged:
                        {
                            // Let's add only if PM can create package
                            if (document.ServerProjectInfo.AllowPackageCreation)
                            {
                                assignmentMessageTypes.Add(setting.Key, setting.Value);
                            }
                        }
                        break;
                    // The sub-vendor types are collected in scheduleSettings, which is shown under
                    // the SubVendorAssignment title.
                    case NotificationMessageTypes.SubVendorGroupDistribution:
                    case NotificationMessageTypes.SubVendorAcceptedNotification:
                    case NotificationMessageTypes.SubVendorRejectedNotification:
                    case NotificationMessageTypes.SubVendorBiddingAssignmentOffered:
                        scheduleSettings.Add(setting.Key, setting.Value);
                        break;
                    // This type is added only when ParentTemplateName is non-empty. It is the only
                    // member of the automation group, so that group disappears for projects
                    // without a parent template.
                    case NotificationMessageTypes.ProjectTemplateDeletedBySource:
                        {
                            // Add settings for only the derived project
                            if (!string.IsNullOrEmpty(document.ServerProjectInfo.ParentTemplateName))
                            {
                                automationSettings.Add(setting.Key, setting.Value);
                            }
                            break;
                        }
                    // These types are consumed without being added anywhere. This view model
                    // therefore offers no row for them, and their stored values are never changed
                    // from here.
                    case NotificationMessageTypes.ApprovalSettingsChanged:
                    case NotificationMessageTypes.ScheduleChanged:
                    case NotificationMessageTypes.ComMessageReceived:
                    case NotificationMessageTypes.MemberLoggedIn:
                    case NotificationMessageTypes.AssetSharingSourceProjectLocked:
                    case NotificationMessageTypes.AssetSharingSourceProjectUnlocked:
                    case NotificationMessageTypes.DocumentEdited:
                        break;
                    // Any type not named in a case lands in the Unknown group, so an unlisted type
                    // still gets a visible row.
                    default:
                        otherMessageTypes.Add(setting.Key, setting.Value);
                        break;
                }
            }
            // Maps a localized group title to its group. A group is added only if it holds at
            // least one setting, so empty groups produce no title.
            Dictionary<string, Dictionary<NotificationMessageTypes, bool>> dictTypesToText = new Dictionary<string, Dictionary<NotificationMessageTypes, bool>>();
            if (managementMessageTypes.Count > 0)
            {
                dictTypesToText.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.General"), managementMessageTypes);
            }
            if (assignmentMessageTypes.Count > 0)
            {
                dictTypesToText.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.DocumentAssignmenAndWorkflow"), assignmentMessageTypes);
            }
            if (biddingMessageTypes.Count > 0)
            {
                dictTypesToText.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.BiddingAssignment"), biddingMessageTypes);
            }
            if (chaotMessageTypes.Count > 0)
            {
                dictTypesToText.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.ChaotsourcingAssignment"), chaotMessageTypes);
            }
            if (scheduleSettings.Count > 0)
            {
                dictTypesToText.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.SubVendorAssignment"), scheduleSettings);
            }
            if (automationSettings.Count > 0)
            {
                dictTypesToText.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.AutomationRelated"), automationSettings);
            }
            if (otherMessageTypes.Count > 0)
            {
                dictTypesToText.Add(RentaZoResourceManager.Instance.GetString("NotificationSettingGroup.Unknown"), otherMessageTypes);
            }
            // SendEmailNotifications is evaluated here once, and its bool value is passed in. The
            // callback lets row changes flow back into the document.
            notificationSettingsViewModel = new NotificationSettingsViewModel(dictTypesToText, handleNotificationSettingsChanged, SendEmailNotifications);
        }



        /// <summary>
        /// Queried on every read rather than cached. It is true whenever the auth code handler
        /// returns any non-zero value for the project's server URL.
        /// </summary>
        public bool CommunicationEnabled
        {
            get { return RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode(4000, document.ServerURLForServerProject) != 0; }
        }

        /// <summary>
        /// Reads and writes EnableComm on the project info. The change is flagged with this view
        /// model as the source.
        /// </summary>
        public bool ParticipantsCanCommunicate
        {
            get
            {
                return document.ServerProjectDetailedInfo.ServerProjectInfo.EnableComm;
            }
            set
            {
                document.ServerProjectDetailedInfo.ServerProjectInfo.EnableComm = value;
                document.SetChangedFlag(this);
            }
        }
        public NotificationSettingsViewModel NotificationSettings
        {
            get
            {
                return notificationSettingsViewModel;
            }
        }



        /// <summary>
        /// Unlike the project-info switches, this one flags the NotificationSettings object as
        /// changed rather than this view model.
        /// </summary>
        public bool KeepPMsOnCC
        {
            get
            {
                return document.ServerProjectDetailedInfo.NotificationSettings.KeepPMOnCC;
            }
            set
            {
                document.ServerProjectDetailedInfo.NotificationSettings.KeepPMOnCC = value;
                document.SetChangedFlag(document.ServerProjectDetailedInfo.NotificationSettings);
            }
        }

        /// <summary>
        /// The stored flag is the inverse: EmailNotificationsDisabled true reads as false here.
        /// </summary>
        public bool SendEmailNotifications
        {
            get
            {
                return !document.ServerProjectDetailedInfo.NotificationSettings.EmailNotificationsDisabled;
            }
            set
            {
                // Flattens the rows of every group into one sequence, so the master switch reaches
                // all rows regardless of their group.
                IEnumerable<NotificationSettingViewModel> allSettings = NotificationSettings.Groups.SelectMany(group => group.Settings);

                foreach (NotificationSettingViewModel vmNot in allSettings)
                {
                    // Only each row's IsEnabled follows the master switch. The per-type values in
                    // MessageSettings are not rewritten by this loop.
                    vmNot.IsEnabled = value;
                }

                // Stored inverted: setting false makes EmailNotificationsDisabled true, and the
                // reverse.
                document.ServerProjectDetailedInfo.NotificationSettings.EmailNotificationsDisabled = value == false;
                document.SetChangedFlag(document.ServerProjectDetailedInfo.NotificationSettings);
                // Raised explicitly so that bindings on this property refresh after a change made
                // in code.
                RaisePropertyChanged("SendEmailNotifications");
            }
        }

        /// <summary>
        /// This switch and the three switches after it share one pattern. Each reads or writes one
        /// flag on ServerProjectInfo, then marks the document changed with this view model as the
        /// source, without raising PropertyChanged.
        /// </summary>
        public bool DisableMTPlugins
        {
            get { return document.ServerProjectDetailedInfo.ServerProjectInfo.MTPluginsDisabled; }
            set
            {
                document.ServerProjectDetailedInfo.ServerProjectInfo.MTPluginsDisabled = value;
                document.SetChangedFlag(this);
            }
        }

        public bool DisableLocalCopyMTChange
        {
            get { return document.ServerProjectDetailedInfo.ServerProjectInfo.DisableLocalCopyMTChange; }
            set
            {
                document.ServerProjectDetailedInfo.ServerProjectInfo.DisableLocalCopyMTChange = value;
                document.SetChangedFlag(this);
            }
        }

        public bool DisableTBPlugins
        {
            get { return document.ServerProjectDetailedInfo.ServerProjectInfo.TBPluginsDisabled; }
            set
            {
                document.ServerProjectDetailedInfo.ServerProjectInfo.TBPluginsDisabled = value;
                document.SetChangedFlag(this);
            }
        }

        public bool DisableTMPlugins
        {
            get { return document.ServerProjectDetailedInfo.ServerProjectInfo.TMPluginsDisabled; }
            set
            {
                document.ServerProjectDetailedInfo.ServerProjectInfo.TMPluginsDisabled = value;
                document.SetChangedFlag(this);
            }
        }

        public bool PreventDeliveryOnQAError
        {
            get { return document.ServerProjectDetailedInfo.ServerProjectInfo.PreventDeliveryOnQAError; }
            set
            {
                document.ServerProjectDetailedInfo.ServerProjectInfo.PreventDeliveryOnQAError = value;
                document.SetChangedFlag(this);
            }
        }

        /// <summary>
        /// Missing callback settings count as disabled, so a null object never causes a failed
        /// read.
        /// </summary>
        public bool IsWebServiceCallbackEnabled
        {
            get
            {
                return document.ServerProjectDetailedInfo.WebServiceCallbackSettings != null && document.ServerProjectDetailedInfo.WebServiceCallbackSettings.Enabled;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when the project has no callback settings.
        /// </summary>
        public string WebServiceCallbackAddress
        {
            get
            {
                if (document.ServerProjectDetailedInfo.WebServiceCallbackSettings != null)
                {
                    return document.ServerProjectDetailedInfo.WebServiceCallbackSettings.CallbackUrl;
                }
                return "";
            }
        }

        /// <summary>
        /// Raises a change only for DisableMTPlugins, so that is the only binding that refreshes
        /// after outside code alters the underlying flag.
        /// </summary>
        public void UpdateGUI()
        {
            RaisePropertyChanged("DisableMTPlugins");
        }

        /// <summary>
        /// Called by the notification settings view model when one row is toggled. It writes that
        /// single type through SetMessageEnabledState and flags NotificationSettings as changed.
        /// </summary>
        private void handleNotificationSettingsChanged(NotificationMessageTypes messageType, bool value)
        {
            document.ServerProjectDetailedInfo.NotificationSettings.SetMessageEnabledState(messageType, value);
            document.SetChangedFlag(document.ServerProjectDetailedInfo.NotificationSettings);
        }
    }
}
