/*
 * Builds the member list shown in a project's details: one row for each role of each project
 * member, or a single row for a member with no roles. Apply walks the project's users, selects the
 * missed deadlines that belong to each user, and creates a User row for every role. The row
 * constructor picks icons by origin and package workflow type, and computes the role's progress in
 * the unit chosen in the user settings. It also composes the role summary and the missed-deadline
 * tooltip text. The finished collection replaces UserCollection in one assignment, and
 * SelectedUserId exposes the guid of the selected row.
 */
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.Security;
using RentaZo.Project.ProjectList;
using RentaZo.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using RentaZo.Common;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Rows are rebuilt from scratch on each Apply call rather than updated in place.
    /// </summary>
    internal class UserViewModel : ViewModelBase, IUserViewModel
    {
        /// <summary>
        /// One display row. A member with several roles appears as several rows that share the same
        /// Id.
        /// </summary>
        public class User
        {
            public ImageSource HasMissedDeadline { get; set; }
            public ImageSource UserType { get; set; }
            public ImageSource WorkflowType { get; set; }
            public string UserName { get; set; }
            public Guid Id { get; set; }
            public string IsPM { get; set; }
            public TrioProgressValues Progress { get; set; }
            public Visibility ProgressVisibility { get; set; }
            public string RoleSummary { get; set; }
            public string MissedDeadlineTooltip { get; set; }

            /// <summary>
            /// The role's completion percentage divided by 100; it stays 0 when the role id matches
            /// none of the three roles.
            /// </summary>
            private double progress;

            /// <summary>
            /// Throws ArgumentException for any origin or package workflow type not listed. A null
            /// role yields a row with hidden progress and an empty tooltip. In that case
            /// missedDeadlineList is never read, so it may be null.
            /// </summary>
            public User(DashboardProjectUserInfo userinfo, DashboardProjectUserRoleInfo role,
                List<DeadlineMissedDetails> missedDeadlineList)
            {
                switch (userinfo.UserType)
                {
                    case OriginType.Local:
                        UserType = ImageProviderProxy.GetBitmapImage(ImageName.Sid);
                        break;
                    case OriginType.Server:
                        UserType = ImageProviderProxy.GetBitmapImage(ImageName.User);
                        break;
                    case OriginType.Group:
                        UserType = ImageProviderProxy.GetBitmapImage(ImageName.Group);
                        break;
                    case OriginType.ImpliedRole:
                        UserType = ImageProviderProxy.GetBitmapImage(ImageName.WorkflowClientLogo);
                        break;
                    case OriginType.BuiltIn:
                        UserType = ImageProviderProxy.GetBitmapImage(ImageName.LoginUserBuiltinLogo);
                        break;
                    default:
                        throw new ArgumentException("unexpected case");
                }

                // Only three package workflow types have an icon; any other value throws.
                switch (userinfo.PackageWorkflowType)
                {
                    case UserPackageWorkflowType.None:
                        WorkflowType = ImageProviderProxy.GetBitmapImage(ImageName.OutOfContext);
                        break;
                    case UserPackageWorkflowType.Supervised:
                        WorkflowType = ImageProviderProxy.GetBitmapImage(ImageName.SupervisedPackage);
                        break;
                    case UserPackageWorkflowType.Cont:
                        WorkflowType = ImageProviderProxy.GetBitmapImage(ImageName.ContinuousPackage);
                        break;
                    default:
                        throw new ArgumentException("unexpected case");
                }

                UserName = userinfo.User.UserName;
                Id = userinfo.User.UserGuid;
                IsPM = userinfo.ProjectManager ? RentaZoResourceManager.Instance.GetYesNo(true) : RentaZoResourceManager.Instance.GetYesNo(false);
                Progress = new TrioProgressValues();

                if (role != null)
                {
                    // The setting picks characters, words or segments; any mode other than the
                    // first two uses the segment percentages.
                    if (UserApplicationData.Instance.ProgressCalculationMode ==
                        ProgressCalculationMode.Characters)
                    {
                        switch (role.RoleId)
                        {
                            case DocumentAssignmentRoles.Translator:
                                progress = role.SegmentStatistics.PercentCompletedChars / 100;
                                break;
                            case DocumentAssignmentRoles.Reviewer1:
                                progress = role.SegmentStatistics.PercentRev1ConfirmedChars / 100;
                                break;
                            case DocumentAssignmentRoles.Reviewer2:
                                progress = role.SegmentStatistics.PercentProofreadChars / 100;
                                break;
                        }
                    }
                    else if (UserApplicationData.Instance.ProgressCalculationMode ==
                        ProgressCalculationMode.Words)
                    {
                        switch (role.RoleId)
                        {
                            case DocumentAssignmentRoles.Translator:
                                progress = role.SegmentStatistics.PercentCompletedWords / 100;
                                break;
                            case DocumentAssignmentRoles.Reviewer1:
                                progress = role.SegmentStatistics.PercentRev1ConfirmedWords / 100;
                                break;
                            case DocumentAssignmentRoles.Reviewer2:
                                progress = role.SegmentStatistics.PercentProofreadWords / 100;
                                break;
                        }
                    }
                    else
                    {
                        switch (role.RoleId)
                        {
                            case DocumentAssignmentRoles.Translator:
                                progress = role.SegmentStatistics.PercentCompletedSegments / 100;
                                break;
                            case DocumentAssignmentRoles.Reviewer1:
                                progress = role.SegmentStatistics.PercentRev1ConfirmedSegments / 100;
                                break;
                            case DocumentAssignmentRoles.Reviewer2:
                                progress = role.SegmentStatistics.PercentProofreadSegments / 100;
                                break;
                        }
                    }

                    // The role's progress is copied onto the bars of the earlier stages: a
                    // Reviewer2 at 0.4 fills all three bars with 0.4, while a Translator at 0.4
                    // fills only the first.
                    switch (role.RoleId)
                    {
                        case DocumentAssignmentRoles.Translator:
                            Progress.TranslatorProgressValue = progress;
                            Progress.Reviewer1ProgressValue = 0;
                            Progress.Reviewer2ProgressValue = 0;
                            break;
                        case DocumentAssignmentRoles.Reviewer1:
                            Progress.TranslatorProgressValue = progress;
                            Progress.Reviewer1ProgressValue = progress;
                            Progress.Reviewer2ProgressValue = 0;
                            break;
                        case DocumentAssignmentRoles.Reviewer2:
                            Progress.TranslatorProgressValue = progress;
                            Progress.Reviewer1ProgressValue = progress;
                            Progress.Reviewer2ProgressValue = progress;
                            break;
                    }

                    // For a role id outside the three, RoleSummary stays null, and the string
                    // concatenation below treats it as empty.
                    if (role.RoleId == DocumentAssignmentRoles.Translator)
                    {
                        RoleSummary = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator");
                    }

                    if (role.RoleId == DocumentAssignmentRoles.Reviewer1)
                    {
                        RoleSummary = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1");
                    }

                    if (role.RoleId == DocumentAssignmentRoles.Reviewer2)
                    {
                        RoleSummary = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2");
                    }

                    // The tooltip always starts with the heading, even when no deadline matches.
                    // Because each entry begins with its own line break, a blank line separates
                    // the heading from the first entry.
                    MissedDeadlineTooltip = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.MissedDeadlines") + "\n";

                    // The mark image is loaded once per row and set for any matching entry.
                    var uri = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/Alerts-WPF/MissedDeadlineMark.png");
                    // Only deadlines of this row's role count. Each match sets the mark and adds a
                    // line with the document's language code in parentheses and the deadline's
                    // short date in the current culture.
                    foreach (var loopVariable in missedDeadlineList)
                    {
                        if (loopVariable.RoleId == role.RoleId)
                        {
                            HasMissedDeadline = uri;
                            MissedDeadlineTooltip = MissedDeadlineTooltip + "\n(" + loopVariable.Document.LanguageCode + ") " + loopVariable.Deadline.ToShortDateString();
                        }
                    }

                    // Each language appends " | <language name> (" followed by its word count and
                    // a " + <type text>" part for each FirstAccept or GroupSourcing type, then
                    // ")". For example, 1200 words with FirstAccept gives " | <name> (1200 +
                    // <FirstAccept text>)".
                    foreach (var loopVariable in role.Languages)
                    {
                        if (loopVariable.SizeInfo != null)
                        {
                            RoleSummary = RoleSummary + " | " + new Language(loopVariable.LanguageCode).DisplayName + " (" + loopVariable.SizeInfo.Words.ToString();

                            foreach (var typeOfAssign in loopVariable.AssignmentTypes)
                            {
                                if (typeOfAssign == AssignmentType.FirstAccept)
                                {
                                    RoleSummary = RoleSummary + " + " + RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.FirstAccept");
                                }

                                if (typeOfAssign == AssignmentType.GroupSourcing)
                                {
                                    RoleSummary = RoleSummary + " + " + RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.Groupsourcing");
                                }
                            }

                            RoleSummary += ")";
                        }
                        else
                        {
                            RoleSummary = RoleSummary + " | " + new Language(loopVariable.LanguageCode).DisplayName + " (";

                            // Without size info, the leading " + " of the first type is removed by
                            // Substring(3) so the text starts with the type name. If no Accept or
                            // Groupsourcing type is present, allocated stays empty.
                            var allocated = "";

                            foreach (var typeOfAssign in loopVariable.AssignmentTypes)
                            {
                                if (typeOfAssign == AssignmentType.FirstAccept)
                                {
                                    allocated = allocated + " + " + RentaZoResourceManager.Instance.GetString(
                                        "TranslationsTab.DetailsPanel.FirstAccept");
                                }

                                if (typeOfAssign == AssignmentType.GroupSourcing)
                                {
                                    allocated = allocated + " + " + RentaZoResourceManager.Instance.GetString(
                                        "TranslationsTab.DetailsPanel.Groupsourcing");
                                }
                            }

                            allocated = allocated.Length > 0 ? allocated.Substring(3) : allocated;
                            RoleSummary += allocated;
                            RoleSummary += ")";
                        }
                    }

                    // Progress is shown only for rows that carry a role.
                    ProgressVisibility = Visibility.Visible;
                }
                else
                {
                    ProgressVisibility = Visibility.Hidden;
                    MissedDeadlineTooltip = "";
                }
            }
        }

        private User selectedUser;

        public ObservableCollection<User> UserCollection
        {
            get => userCollection;
            set => Set(() => UserCollection, ref userCollection, value);
        }

        private ObservableCollection<User> userCollection = new ObservableCollection<User>();

        public User SelectedUser
        {
            get => selectedUser;
            set => Set(() => SelectedUser, ref selectedUser, value);
        }

        /// <summary>
        /// Null when no row is selected.
        /// </summary>
        public Guid? SelectedUserId => selectedUser?.Id;

        /// <summary>
        /// Gives a user with no role info a single row. For any other user it builds the list of
        /// missed deadlines whose guid equals the user's guid, once for each role, and the User
        /// constructor narrows that list further to the row's role.
        /// </summary>
        public void Apply(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo, List<DeadlineMissedDetails> missedDeadlineList)
        {
            var users = new ObservableCollection<User>();

            foreach (var userinfo in projectDetailedInfo.ProjectUsers)
            {
                // Null and empty role lists are handled the same way.
                if (userinfo.RoleInfo == null || userinfo.RoleInfo.Count == 0)
                {
                    users.Add(new User(userinfo, null, null));
                    continue;
                }

                foreach (var role in userinfo.RoleInfo)
                {
                    var missed = new List<DeadlineMissedDetails>();
                    foreach (var item in missedDeadlineList)
                    {
                        // Deadlines are matched to users by guid alone.
                        if (item.UserOrSVGroupGuid == userinfo.User.UserGuid)
                        {
                            missed.Add(item);
                        }
                    }

                    users.Add(new User(userinfo, role, missed));
                }
            }

            // Replaces the whole collection through the notifying setter, so bindings see a single
            // change rather than one per added row.
            UserCollection = users;
        }
    }
}
