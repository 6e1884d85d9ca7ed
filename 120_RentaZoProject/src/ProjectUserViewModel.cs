/*
 * Represents one row in the project users list, built from server, local project or template user
 * data, or as a blank row for typing a new local user name. Every public constructor and the
 * add-mode factory go through a private constructor that stores the parent list view model and
 * creates the commands. Getters derive visibility, enabled state, icons and tooltips from the
 * row's flags together with the parent's subvendor and template editor modes. Changes to the role
 * and license flags are reported to the parent's provider at once, except on the blank row, which
 * reports once when its name is committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Windows.Media.Imaging;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Security;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace RentaZo.Project
    {
    internal class ProjectUserViewModel : ViewModelBase
        {
        /// <summary>
        /// View model for the user add/remove view.
        /// </summary>
        private readonly IProjectUsersViewModel usersViewModel;
        /// <summary>
        /// Copied from the parent at construction and later pushed by the parent's setter, so every
        /// row follows the list-wide flag.
        /// </summary>
        private bool showServerRelatedCheckBoxes;

        /// <summary>
        /// True only for the editable blank row from CreateAddModeViewModel, until executeAddUser
        /// commits a non-empty name the provider does not already know; most visibility rules and
        /// icon choices branch on it.
        /// </summary>
        private bool addMode;
        /// <summary>
        /// Set only by the template constructor; when true, whether the license checkbox is enabled
        /// and checked no longer depends on the package workflow type.
        /// </summary>
        private bool templateEditorMode;
        private bool isSelected;
        private Guid userGuid;
        private string userName;
        private bool isProjectManager;
        private bool isTerminologist;
        private bool permissionForLicense;
        private List<LanguageAndRoleInfo> languagesAndRoles;
        private UserPackageWorkflowType userPackageWorkflowType;
        private OriginType userType;
        private string userOriginDescription;
        /// <summary>
        /// Only rows whose assignment is Assigned get the remove and terminologist controls and,
        /// outside add mode, the project manager checkbox.
        /// </summary>
        private ServerProjectUserAssignmentType assignmentType;
        private bool isDeleted;
        private bool isDisabled;
        private bool isServer2ServerConnectionUser;
        /// <summary>
        /// Set from membership in the InCountryReviewers built-in group for server rows, or from
        /// the supplied guid set for template rows; when true the project manager and terminologist
        /// checkboxes are hidden.
        /// </summary>
        private bool isIcr;
        /// <summary>
        /// Static, so each image map is shared by all rows; each is filled on the first read of its
        /// icon property.
        /// </summary>
        private static Dictionary<UserPackageWorkflowType, BitmapImage> packageWorkflowTypeImages;
        private static Dictionary<OriginType, BitmapImage> userTypeImages;

        /// <summary>
        /// One language plus auto-assignment role entry; the role text is resolved once in the
        /// constructor.
        /// </summary>
        public class LanguageAndRoleInfo
            {
            public readonly Language Language;
            public readonly string Role;
            public readonly string LanguageCode;
            public readonly ushort RoleId;

            public LanguageAndRoleInfo(string languageCode, ushort roleId)
                {
                LanguageCode = languageCode;
                RoleId = roleId;
                Language = new Language(languageCode);
                // Role ids 1000, 2000 and 3000 pick the Translator, Reviewer1 and Reviewer2
                // resource strings; any other id shows the literal "n/a".
                switch (roleId)
                    {
                    case 1000:
                        Role = RentaZoResourceManager.Instance.GetTrickyString("ProjectUsersView.AutoAssigmentRole.Translator");
                        break;
                    case 2000:
                        Role = RentaZoResourceManager.Instance.GetTrickyString("ProjectUsersView.AutoAssigmentRole.Reviewer1");
                        break;
                    case 3000:
                        Role = RentaZoResourceManager.Instance.GetTrickyString("ProjectUsersView.AutoAssigmentRole.Reviewer2");
                        break;
                    default:
                        Role = "n/a";
                        break;
                    }
                }

            /// <summary>
            /// Used by LanguagesAndRolesAsString: the language display name, a space, then the role
            /// text.
            /// </summary>
            public override string ToString()
                {
                return string.Format("{0} {1}", Language.DisplayName, Role);
                }
            }

        /// <summary>
        /// All three commands can always execute; their handlers decide what happens.
        /// </summary>
        public RelayCommand ShowHistoryCommand { get; private set; }

        public RelayCommand AddUserCommand { get; private set; }

        public RelayCommand<KeyEventArgs> TextBoxKeyDownCommand { get; private set; }

        /// <summary>
        /// Shared by every public constructor and the add-mode factory: stores the parent, copies
        /// its current server flag and creates the commands, leaving the source-specific fields to
        /// the caller.
        /// </summary>
        private ProjectUserViewModel(IProjectUsersViewModel usersViewModel)
            {
            isSelected = false;

            this.usersViewModel = usersViewModel;
            showServerRelatedCheckBoxes = usersViewModel.ShowServerRelatedCheckBoxes;

            ShowHistoryCommand = new RelayCommand(
                executeShowHistory,
                () => true);

            AddUserCommand = new RelayCommand(
                executeAddUser,
                () => true);

            TextBoxKeyDownCommand = new RelayCommand<KeyEventArgs>
                (
                    textBoxKeyDownCommandExecute,
                    a => true
                );
            }

        /// <summary>
        /// Builds a row from server data: role flags are read from the project role set, the
        /// auto-assign list becomes the language and role entries, and the deleted, disabled and
        /// server-to-server flags drive the icon.
        /// </summary>
        public ProjectUserViewModel(ServerProjectUserInfo userInfo, GroupInfo[] userGroupInfos, IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo, IProjectUsersViewModel usersViewModel, string serverUrl)
            : this(usersViewModel)
        {
            addMode = false;
            templateEditorMode = false;
            userGuid = userInfo.UserSid.Guid;
            userName = userInfo.UserName;
            isProjectManager = ServerProjectRoleHelper.IsProjectManager(userInfo.ProjectRoles);
            isTerminologist = ServerProjectRoleHelper.IsTerminologist(userInfo.ProjectRoles);
            permissionForLicense = userInfo.PermForLicense;
            languagesAndRoles =
                autoAssignInfo.Select(ai => new LanguageAndRoleInfo(ai.LanguageCode, ai.RoleId))
                              .ToList();
            userPackageWorkflowType = userInfo.PackageWorkflowType;
            userType = userInfo.OriginType;
            assignmentType = userInfo.AssignmentType;
            isDeleted = userInfo.Deleted;
            isDisabled = userInfo.Disabled;
            isServer2ServerConnectionUser = userInfo.IsServer2ServerConnectionUser;

            // A null group array counts as not being in the group.
            isIcr = userGroupInfos != null &&
                    userGroupInfos.Any(g => g.Sid == Sid.BuiltInSids.InCountryReviewers);
        }

        /// <summary>
        /// Builds a row for a local project user: no guid, origin None and PackagesOnly, so no
        /// workflow icon or tooltip is shown; role and license flags stay false and the assignment
        /// type keeps its default value.
        /// </summary>
        public ProjectUserViewModel(LocalProjectUserInfo userInfo, IProjectUsersViewModel usersViewModel)
            : this(usersViewModel)
        {
            addMode = false;
            templateEditorMode = false;
            userGuid = Guid.Empty;
            userName = userInfo.UserName;
            languagesAndRoles =
                userInfo.LanguagesAndRoles.Select(l => new LanguageAndRoleInfo(l.LanguageCode, l.RoleId)).ToList();
            userType = OriginType.None;
            userPackageWorkflowType = UserPackageWorkflowType.PackagesOnly;
            isServer2ServerConnectionUser = false;
        }

        /// <summary>
        /// Builds a row for the template editor: assignment is forced to Assigned and template mode
        /// is on, so the license checkbox does not depend on the workflow type.
        /// </summary>
        public ProjectUserViewModel(
            TemplateUserInfo userInfo, 
            IProjectUsersViewModel usersViewModel,
            HashSet<Guid> icrUserGuids)
            : this(usersViewModel)
            {
            addMode = false;
            templateEditorMode = true;
            userGuid = userInfo.UserGuid;
            userName = userInfo.UserName;
            isProjectManager = userInfo.IsProjectManager;
            isTerminologist = userInfo.IsTerminologist;
            permissionForLicense = userInfo.PermissionForLicense;
            languagesAndRoles =
                userInfo.LanguagesAndRoles.Select(l => new LanguageAndRoleInfo(l.LanguageCode, l.RoleId)).ToList();
            // Workflow and origin values arrive in other types and are converted by explicit cast,
            // which maps them by numeric value.
            userPackageWorkflowType = (UserPackageWorkflowType)userInfo.PackageWorkflowType;
            userType = (OriginType)userInfo.UserOriginType;
            userOriginDescription = userInfo.UserOriginDescription;
            assignmentType = ServerProjectUserAssignmentType.Assigned;

            // A null or empty set means the row is not flagged.
            isIcr = icrUserGuids != null && icrUserGuids.Any() && icrUserGuids.Contains(userInfo.UserGuid);
            }

        /// <summary>
        /// Creates the blank row that the list appends for typing a new local user name; it starts
        /// with an empty name and no language entries and counts as Assigned.
        /// </summary>
        public static ProjectUserViewModel CreateAddModeViewModel(IProjectUsersViewModel usersViewModel)
            {
            var result = new ProjectUserViewModel(usersViewModel);
            result.addMode = true;
            result.userGuid = Guid.Empty;
            result.userName = string.Empty;
            result.languagesAndRoles = new List<LanguageAndRoleInfo>();
            result.userPackageWorkflowType = UserPackageWorkflowType.PackagesOnly;
            result.userType = OriginType.None;
            result.assignmentType = ServerProjectUserAssignmentType.Assigned;
            return result;
            }

        public bool AddMode
            {
            get
                {
                return addMode;
                }
            }

        public bool NormalMode
            {
            get
                {
                return !addMode;
                }
            }

        /// <summary>
        /// The row context menu is off for the blank add row and whenever the parent is in template
        /// editor mode.
        /// </summary>
        public bool ContextMenuIsEnabled
            {
            get
                {
                return !addMode && !usersViewModel.IsTemplateEditorMode;
                }
            }

        /// <summary>
        /// Selection only changes on rows that show the remove control; on other rows the setter
        /// does nothing, so they are never among the users to remove. Each real change makes the
        /// parent recompute its select-all state before the change is raised.
        /// </summary>
        public bool IsSelected
            {
            get
                {
                return isSelected;
                }
            set
                {
                if (RemoveIsVisible && isSelected != value)
                    {
                    isSelected = value;
                    usersViewModel.OnSelectionChanged();
                    RaisePropertyChanged("IsSelected");
                    }
                }
            }

        /// <summary>
        /// Example: in subvendor mode an assigned project manager shows no remove control while an
        /// assigned translator does; unassigned rows and the blank add row never show it.
        /// </summary>
        public bool RemoveIsVisible
            {
            get
                {
                return !addMode
                    && assignmentType == ServerProjectUserAssignmentType.Assigned
                    && (!usersViewModel.IsSubvendorMode || !isProjectManager);
                }
            }

        /// <summary>
        /// Icon precedence: add mode shows the empty image, then the deleted, disabled and
        /// server-to-server icons in that order, before falling back to the origin map; a user both
        /// deleted and disabled shows the deleted icon.
        /// </summary>
        public BitmapImage UserType
            {
            get
                {
                // The first row drawn fills the static map for all rows.
                if (userTypeImages == null)
                    {
                    loadUserTypeImages();
                    }

                if (addMode)
                    {
                    return emptyImage;
                    }

                if (isDeleted)
                    {
                    return ImageProviderProxy.GetBitmapImage(ImageName.DeletedUser);
                    }

                if (isDisabled)
                    {
                    return ImageProviderProxy.GetBitmapImage(ImageName.DisabledUserSmall);
                    }

                if (isServer2ServerConnectionUser)
                    {
                    return ImageProviderProxy.GetBitmapImage(ImageName.Server2ServerConnectionUser);
                    }

                return userTypeImages[userType];
                }
            }

        /// <summary>
        /// The blank row is described as a Local origin with no description; other rows use their
        /// own origin and the description, which only the template constructor sets.
        /// </summary>
        public string UserTypeTooltip
            {
            get
                {
                if (addMode)
                    {
                    return AccountExtensions.GetAccountOriginDisplayString(OriginType.Local, null);
                    }

                return AccountExtensions.GetAccountOriginDisplayString(userType, userOriginDescription);
                }
            }

        public Cursor UserTypeCursor
            {
            get
                {
                return Cursors.Arrow;
                }
            }

        public BitmapImage PackageWorkflowType
            {
            get
                {
                if (packageWorkflowTypeImages == null)
                    {
                    loadPackageWorkflowTypeImages();
                    }

                // Rows with origin None, as built by the local project constructor, show no
                // workflow icon and, in the tooltip below, no text.
                if (addMode || userType == OriginType.None)
                    {
                    return emptyImage;
                    }

                return packageWorkflowTypeImages[userPackageWorkflowType];
                }
            }

        public string PackageWorkflowTypeTooltip
            {
            get
                {
                if (addMode || userType == OriginType.None)
                    {
                    return string.Empty;
                    }

                // Any workflow value other than these three throws an ApplicationException.
                switch (userPackageWorkflowType)
                    {
                    case UserPackageWorkflowType.OnlineOnly:
                        return RentaZoResourceManager.Instance.GetTrickyString("ProjectUsersView.PackageWorkflow.Online.Tooltip");
                    case UserPackageWorkflowType.Both:
                        return RentaZoResourceManager.Instance.GetTrickyString("ProjectUsersView.PackageWorkflow.Both.Tooltip");
                    case UserPackageWorkflowType.PackagesOnly:
                        return RentaZoResourceManager.Instance.GetTrickyString("ProjectUsersView.PackageWorkflow.PackagesOnly.Tooltip");
                    default:
                        throw new ApplicationException("Unexpected case");
                    }
                }
            }

        public Guid UserGuid
            {
            get
                {
                return userGuid;
                }
            }

        public string UserName
            {
            get
                {
                return userName;
                }
            // No change notification and no provider callback; the value is read when
            // executeAddUser runs.
            set
                {
                userName = value;
                }
            }

        public bool IsProjectManager
            {
            get
                {
                return isProjectManager;
                }
            // Outside add mode every change is reported to the provider at once; in add mode it
            // waits for executeAddUser. The four license properties are raised because each reads
            // the project manager flag.
            set
                {
                isProjectManager = value;

                if (!addMode)
                    {
                    usersViewModel.UserProvider.OnProjectUserChanged(this);
                    }

                RaisePropertyChanged("PermissionForLicense");
                RaisePropertyChanged("PermissionForLicenseIsEnabled");
                RaisePropertyChanged("LicenseInfoIconIsVisible");
                RaisePropertyChanged("LicenseInfoIconTooltip");
                }
            }

        /// <summary>
        /// Example: an assigned OnlineOnly user sees the checkbox, an assigned PackagesOnly user
        /// does not, the blank add row always does, and rows flagged by isIcr never do.
        /// </summary>
        public bool ProjectManagerIsVisible
            {
            get
                {
                if (isIcr)
                    {
                    return false;
                    }

                return addMode
                    || (assignmentType == ServerProjectUserAssignmentType.Assigned && userPackageWorkflowType != UserPackageWorkflowType.PackagesOnly);
                }
            }

        /// <summary>
        /// In subvendor mode only the blank add row lets the project manager flag be edited.
        /// </summary>
        public bool ProjectManagerIsEnabled
            {
            get
                {
                return addMode || !usersViewModel.IsSubvendorMode;
                }
            }

        public bool IsTerminologist
            {
            get
                {
                return isTerminologist;
                }
            set
                {
                isTerminologist = value;
                if (!addMode)
                    {
                    usersViewModel.UserProvider.OnProjectUserChanged(this);
                    }
                }
            }

        public bool TerminologistIsVisible
            {
            get
                {
                if (isIcr)
                    {
                    return false;
                    }

                return addMode || assignmentType == ServerProjectUserAssignmentType.Assigned;
                }
            }

        /// <summary>
        /// Reads as checked when the user may hold a license (template mode or a workflow other
        /// than PackagesOnly) and is either a project manager or has the stored permission.
        /// Example: outside template mode a PackagesOnly user with the stored flag true reads
        /// false, while a project manager with Both reads true whatever the stored flag.
        /// </summary>
        public bool PermissionForLicense
            {
            get
                {
                return (templateEditorMode || userPackageWorkflowType != UserPackageWorkflowType.PackagesOnly) &&  (isProjectManager || permissionForLicense);
                }
            // Stores the raw flag only; the getter still applies the project manager and workflow
            // rules.
            set
                {
                permissionForLicense = value;
                if (!addMode)
                    {
                    usersViewModel.UserProvider.OnProjectUserChanged(this);
                    }
                }
            }

        /// <summary>
        /// Disabled for project managers, whose license follows from the role, and for PackagesOnly
        /// users outside template mode.
        /// </summary>
        public bool PermissionForLicenseIsEnabled
            {
                get
                {
                return !isProjectManager && (templateEditorMode || userPackageWorkflowType != UserPackageWorkflowType.PackagesOnly);
                }
            }

        public bool LicenseIsVisible
            {
            get
                {
                return addMode || !usersViewModel.IsSubvendorMode;
                }
            }

        /// <summary>
        /// The project manager message wins over the PackagesOnly message; LicenseInfoIconIsVisible
        /// is true exactly when one of them applies.
        /// </summary>
        public string LicenseInfoIconTooltip
            {
            get
                {
                if (isProjectManager)
                    {
                    return RentaZoResourceManager.Instance.GetString("ProjectUserViewModel.LicenseForPM.Text");
                    }
                else if (!templateEditorMode && userPackageWorkflowType == UserPackageWorkflowType.PackagesOnly)
                    {
                    return RentaZoResourceManager.Instance.GetString("ProjectUserViewModel.NoLicenseForPackageOnlyUsers.Text");
                    }
                else
                    {
                    return string.Empty;
                    }
                }
            }

        public bool LicenseInfoIconIsVisible
            {
            get
                {
                return isProjectManager || (!templateEditorMode && userPackageWorkflowType == UserPackageWorkflowType.PackagesOnly);
                }
            }

        /// <summary>
        /// One entry per line, ordered by language display name; the blank add row shows nothing.
        /// </summary>
        public string LanguagesAndRolesAsString
            {
            get
                {
                if (addMode)
                    {
                    return string.Empty;
                    }
                else
                    {
                    return string.Join(Environment.NewLine,
                        languagesAndRoles.OrderBy(i => i.Language.DisplayName).Select(i => i.ToString()).ToArray());
                    }
                }
            }

        public List<LanguageAndRoleInfo> LanguagesAndRoles
            {
            get
                {
                return languagesAndRoles;
                }
            }

        public bool ShowServerRelatedCheckBoxes
            {
            get
                {
                return showServerRelatedCheckBoxes;
                }
            // The parent sets this on every row when its own flag changes.
            set
                {
                if (showServerRelatedCheckBoxes != value)
                    {
                    showServerRelatedCheckBoxes = value;

                    RaisePropertyChanged("ShowServerRelatedCheckBoxes");
                    }
                }
            }

        private void executeShowHistory()
            {
            usersViewModel.UserProvider.ShowHistory(userName);
            }

        /// <summary>
        /// Commits the blank add row: an empty name removes the row, a name the provider already
        /// knows shows a warning and keeps the row editable, and otherwise the row leaves add mode,
        /// raises a change for all properties and only then reports itself to the provider.
        /// </summary>
        private void executeAddUser()
            {
            if (string.IsNullOrEmpty(userName))
                {
                usersViewModel.CancelAddUser(this);
                return;
                }

            if (usersViewModel.UserProvider.UserNameExists(userName))
                {
                string caption = RentaZoResourceManager.Instance.GetString("ProjectUserViewModel.UserIsAlreadyInTheProject.Caption");
                string text = RentaZoResourceManager.Instance.GetString("ProjectUserViewModel.UserIsAlreadyInTheProject.Text");
                MessageBox.Show(Form.ActiveForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
                }

            addMode = false;
            // An empty property name tells bindings that every property changed, needed because
            // almost every getter depends on addMode.
            RaisePropertyChanged(string.Empty);
            usersViewModel.UserProvider.OnProjectUserChanged(this);
            }

        /// <summary>
        /// Return commits as the Add button does and Escape discards the blank row; other keys are
        /// ignored.
        /// </summary>
        private void textBoxKeyDownCommandExecute(KeyEventArgs args)
            {
            if (args.Key == Key.Return)
                {
                executeAddUser();
                }
            else if (args.Key == Key.Escape)
                {
                usersViewModel.CancelAddUser(this);
                }
            }

        private static void loadPackageWorkflowTypeImages()
            {
            packageWorkflowTypeImages = new Dictionary<UserPackageWorkflowType, BitmapImage>();
            packageWorkflowTypeImages.Add(UserPackageWorkflowType.Both, ImageProviderProxy.GetBitmapImage(ImageName.OnlineAndLocalUser));
            packageWorkflowTypeImages.Add(UserPackageWorkflowType.OnlineOnly, ImageProviderProxy.GetBitmapImage(ImageName.OnlineOnlyUser));
            packageWorkflowTypeImages.Add(UserPackageWorkflowType.PackagesOnly, ImageProviderProxy.GetBitmapImage(ImageName.LocalOnlyUser));
            }

        /// <summary>
        /// Local, NTLM, guest and Azure origins share one image; only None has its own.
        /// </summary>
        private static void loadUserTypeImages()
            {
            userTypeImages = new Dictionary<OriginType, BitmapImage>();
            userTypeImages.Add(OriginType.None, ImageProviderProxy.GetBitmapImage(ImageName.UserLocalUser));
            var windowsUserImage = ImageProviderProxy.GetBitmapImage(ImageName.UserWindowsUser);
            userTypeImages.Add(OriginType.Local, windowsUserImage);
            userTypeImages.Add(OriginType.WindowsNtlm, windowsUserImage);
            userTypeImages.Add(OriginType.Guest, windowsUserImage);
            userTypeImages.Add(OriginType.Azure, windowsUserImage);
            }

        /// <summary>
        /// Loaded once for the class and shared by all rows.
        /// </summary>
        private static BitmapImage emptyImage = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/SPAutopilot-WPF/empty.png");
        }
    }
