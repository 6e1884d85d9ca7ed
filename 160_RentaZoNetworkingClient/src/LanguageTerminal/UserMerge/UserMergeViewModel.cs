/*
 * Lets a user pair server users from two origins, Language Terminal and the server's own, so that
 * they are merged on the server, or create Language Terminal workers or vendors from the server's
 * own users. loadUsers fills the two user lists and the merge candidate list. The list controls'
 * selection flows into SelectedMqUsers and SelectedLtUsers, which drive the commands and the
 * tooltip texts. Each create or merge action first removes the affected users from the local lists
 * and then starts a server job. When that job finishes, StartJobAndRefreshUserLists reloads every
 * list on the captured dispatcher. User questions go through modal WinForms dialogs owned by
 * ownerForm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.Security;
using RentaZo.Security.LT;
using System.ComponentModel;
using System.Threading.Tasks;
using RentaZo.Security;
using System.Windows.Threading;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using System.Windows.Forms;
using LTRole = RentaZo.Security.LT.LTRole;
using LTUserType = RentaZo.Networking.Common.LanguageTerminal.LTUserType;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    /// <summary>
    /// Holds the three user collections, the filtered views over them, the selection collections
    /// and the commands. The role of the current Language Terminal user is read once at
    /// construction and gates the create commands.
    /// </summary>
    public class UserMergeViewModel : ViewModelBase
    {
        /// <summary>
        /// Server address passed to every security, conflict-resolver and job call that this view
        /// model makes.
        /// </summary>
        private string serverUrl;
        /// <summary>
        /// Parent of every modal dialog and message box. CloseCommand also closes it.
        /// </summary>
        private Form ownerForm;
        /// <summary>
        /// Dispatcher of the thread that ran the constructor. Job completion uses it to reload the
        /// lists on that thread.
        /// </summary>
        private Dispatcher dispatcher;

        /// <summary>
        /// Server users that are not of Language Terminal origin and are neither paired as a
        /// candidate nor already removed for a pending job. loadUsers and addMQUserAndSort replace
        /// the whole collection instead of changing it.
        /// </summary>
        private ObservableCollection<UserDetailsViewModel> mqUsers;
        public ObservableCollection<UserDetailsViewModel> MqUsers
        {
            get { return mqUsers; }
            private set { Set(() => MqUsers, ref mqUsers, value); }
        }

        /// <summary>
        /// Language Terminal users not yet paired as a candidate. Like MqUsers, this collection is
        /// replaced rather than mutated on reload and re-sort.
        /// </summary>
        private ObservableCollection<UserDetailsViewModel> ltUsers;
        public ObservableCollection<UserDetailsViewModel> LtUsers
        {
            get { return ltUsers; }
            private set { Set(() => LtUsers, ref ltUsers, value); }
        }

        /// <summary>
        /// Pairs queued for a later bulk merge. Each pair's users are kept out of MqUsers and
        /// LtUsers while the pair is listed.
        /// </summary>
        private ObservableCollection<UserPairViewModel> mergeCandidates;
        public ObservableCollection<UserPairViewModel> MergeCandidates
        {
            get { return mergeCandidates; }
            private set { Set(() => MergeCandidates, ref mergeCandidates, value); }
        }

        /// <summary>
        /// Mirrors the current selection in the server-user list control. It is kept in step by
        /// exeMqUsersSelectionChanged, and its CollectionChanged event refreshes the tooltips.
        /// </summary>
        private ObservableCollection<UserDetailsViewModel> selectedMqUsers;
        public ObservableCollection<UserDetailsViewModel> SelectedMqUsers
        {
            get { return selectedMqUsers; }
            set { Set(() => SelectedMqUsers, ref selectedMqUsers, value); }
        }

        /// <summary>
        /// Mirrors the selection in the Language Terminal list control, kept in step by
        /// exeLtUsersSelectionChanged.
        /// </summary>
        private ObservableCollection<UserDetailsViewModel> selectedLtUsers;
        public ObservableCollection<UserDetailsViewModel> SelectedLtUsers
        {
            get { return selectedLtUsers; }
            set { Set(() => SelectedLtUsers, ref selectedLtUsers, value); }
        }

        /// <summary>
        /// View over MqUsers that applies the search-box filter. OnPropertyChanged re-points its
        /// Source whenever MqUsers is replaced.
        /// </summary>
        private CollectionViewSource filteredMqUsers;
        public CollectionViewSource FilteredMqUsers
        {
            get { return filteredMqUsers; }
        }

        private CollectionViewSource filteredLtUsers;
        public CollectionViewSource FilteredLtUsers
        {
            get { return filteredLtUsers; }
        }

        /// <summary>
        /// Supplies the search text for the server-user filter. Its FilterChanged event refreshes
        /// FilteredMqUsers.
        /// </summary>
        private SearchBoxViewModel mqUsersSearchBox;
        public SearchBoxViewModel MqUsersSearchBox
        {
            get { return mqUsersSearchBox; }
            set { Set(() => MqUsersSearchBox, ref mqUsersSearchBox, value); }
        }

        private SearchBoxViewModel ltUsersSearchBox;
        public SearchBoxViewModel LtUsersSearchBox
        {
            get { return ltUsersSearchBox; }
            set { Set(() => LtUsersSearchBox, ref ltUsersSearchBox, value); }

        }

        public string RentaZoUsersGroupBoxHeader
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.RentaZoUsersGroupBox.Header"); }
        }

        public string LTUsersGroupBoxHeader
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.LTUsersGroupBox.Header"); }
        }

        // CreateWorkersButton
        public string CreateWorkersButtonContent
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateWorkersButton.Content"); }
        }

        public string CreateWorkersButtonToolTip
        {
            get
            {
                // The empty-selection text wins over the permission text. For example, an Admin
                // with zero users selected sees NoUsersSelected, and a ProjectManager with two
                // users selected sees NoPermission. A null role also differs from Admin, so it
                // yields NoPermission.
                if (SelectedMqUsers != null && SelectedMqUsers.Count == 0)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateWorkersButton.ToolTip.NoUsersSelected");
                }
                else if (currentLTRole != LTRole.Admin)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateWorkersButton.ToolTip.NoPermission");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateWorkersButton.ToolTip.Enabled");
                }
            }
        }

        // CreateVendorsButton
        public string CreateVendorsButtonContent
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateVendorsButton.Content"); }
        }

        public string CreateVendorsButtonToolTip
        {
            get
            {
                if (SelectedMqUsers != null && SelectedMqUsers.Count == 0)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateVendorsButton.ToolTip.NoUsersSelected");
                }
                else if (currentLTRole != LTRole.Admin && currentLTRole != LTRole.ProjectManager)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateVendorsButton.ToolTip.NoPermission");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateVendorsButton.ToolTip.Enabled");
                }
            }
        }

        // MergeButton
        public string MergeButtonToolTip
        {
            get
            {
                // The merge tooltip is enabled only when exactly one user is selected on each
                // side. This is the same test as mergeSingleUsersCanExecute.
                if (SelectedMqUsers != null && SelectedMqUsers.Count == 1
                	&& SelectedLtUsers != null && SelectedLtUsers.Count == 1)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.MergeButton.ToolTip.Enabled");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.MergeButton.ToolTip.Disabled");
                }
            }
        }

        // CreateCandidateButton
        public string CreateCandidateButtonToolTip
        {
            get
            {
                if (SelectedMqUsers != null && SelectedMqUsers.Count == 1
                	&& SelectedLtUsers != null && SelectedLtUsers.Count == 1)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateCandidateButton.ToolTip.Enabled");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CreateCandidateButton.ToolTip.Disabled");
                }
            }
        }

        // MergeCandidatesList
        public string MergeCandidatesGroupBoxHeader
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.MergeCandidatesGroupBox.Header"); }
        }

        public string MergeAllCandidatesButtonContent
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.MergeAllCandidatesButton.Content"); }
        }

        // UserMergeWindow
        public string CloseButtonContent
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.CloseButton.Content"); }
        }

        // Commands
        public RelayCommand MergeSingleUsersCommand { get; private set; }
        public RelayCommand CreateCandidateCommand { get; private set; }
        public RelayCommand MergeCandidatesListCommand { get; private set; }
        public RelayCommand CreateWorkersCommand { get; private set; }
        public RelayCommand CreateVendorsCommand { get; private set; }
        public RelayCommand<SelectionChangedEventArgs> MqUsersSelectionChangedCommand { get; private set; }
        public RelayCommand<SelectionChangedEventArgs> LtUsersSelectionChangedCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }

        /// <summary>
        /// Nullable because GetCurrentLTUser may return no user. A null role never equals Admin or
        /// ProjectManager, so both create commands stay disabled.
        /// </summary>
        private readonly LTRole? currentLTRole;

        public UserMergeViewModel(string serverUrl, Form ownerForm)
        {
            // Captured before any background work so that the job-finished handler can marshal
            // LoadUsers back to this thread.
            dispatcher = Dispatcher.CurrentDispatcher;

            this.serverUrl = serverUrl;
            this.ownerForm = ownerForm;

            // The collections must exist before initializeFilters, which uses MqUsers and LtUsers
            // as the initial view sources.
            MqUsers = new ObservableCollection<UserDetailsViewModel>();
            LtUsers = new ObservableCollection<UserDetailsViewModel>();
            MergeCandidates = new ObservableCollection<UserPairViewModel>();
            SelectedMqUsers = new ObservableCollection<UserDetailsViewModel>();
            SelectedLtUsers = new ObservableCollection<UserDetailsViewModel>();

            ClientLTSecurityHelper ltSecurityHelper = new ClientLTSecurityHelper(serverUrl);
            LTUserInSession currentLTUser = ltSecurityHelper.GetCurrentLTUser();
            // The role is fixed for the life of this view model. A role change on the server is
            // not seen until a new instance is built.
            currentLTRole = currentLTUser?.Role;

            initializeFilters();

            initializeCommands();

            // Subscribed only after initializeFilters has created the views. Earlier assignments
            // of MqUsers and LtUsers raise PropertyChanged, and OnPropertyChanged would otherwise
            // dereference a null FilteredMqUsers.
            PropertyChanged += OnPropertyChanged;

            // Any selection change must re-raise the tooltip properties, because those are
            // computed from the selection counts.
            SelectedMqUsers.CollectionChanged += OnSelectedMqUsersCollectionChanged;
            SelectedLtUsers.CollectionChanged += OnSelectedLtUsersCollectionChanged;
        }

        private void initializeFilters()
        {
            MqUsersSearchBox = new SearchBoxViewModel();
            LtUsersSearchBox = new SearchBoxViewModel();

            filteredMqUsers = new CollectionViewSource()
            {
                Source = MqUsers
            };
            // A case-insensitive substring match against full name, e-mail or username. An empty
            // filter accepts every item, and null or empty fields are skipped. For example, filter
            // "ANN" accepts FullName "Joanna Smith" because both sides are lowered before
            // Contains.
            filteredMqUsers.Filter += (s, e) =>
            {
                UserDetailsViewModel vm = e.Item as UserDetailsViewModel;
                string filter = MqUsersSearchBox.Filter;

                e.Accepted = String.IsNullOrEmpty(filter) ? true : (
                    (!String.IsNullOrEmpty(vm.FullName) && vm.FullName.ToLower().Contains(filter.ToLower())) ||
                    (!String.IsNullOrEmpty(vm.Email) && vm.Email.ToLower().Contains(filter.ToLower())) ||
                    (!String.IsNullOrEmpty(vm.Username) && vm.Username.ToLower().Contains(filter.ToLower())));
            };

            filteredLtUsers = new CollectionViewSource()
            {
                Source = LtUsers
            };
            filteredLtUsers.Filter += (s, e) =>
            {
                UserDetailsViewModel vm = e.Item as UserDetailsViewModel;
                string filter = LtUsersSearchBox.Filter;

                e.Accepted = String.IsNullOrEmpty(filter) ? true : (
                (!String.IsNullOrEmpty(vm.FullName) && vm.FullName.ToLower().Contains(filter.ToLower())) ||
                (!String.IsNullOrEmpty(vm.Email) && vm.Email.ToLower().Contains(filter.ToLower())) ||
                (!String.IsNullOrEmpty(vm.Username) && vm.Username.ToLower().Contains(filter.ToLower())));
            };

            // The filter predicates read the search box's Filter when evaluated, so a changed
            // filter only takes effect once the view is refreshed here.
            MqUsersSearchBox.FilterChanged += filter => FilteredMqUsers.View.Refresh();
            LtUsersSearchBox.FilterChanged += filter => FilteredLtUsers.View.Refresh();
        }

        private void initializeCommands()
        {
            // Each command's can-execute check is repeated inside its execute method. The action
            // therefore re-checks the selection and role at the moment it runs.
            MergeSingleUsersCommand = new RelayCommand(exeMergeSingleUsers, mergeSingleUsersCanExecute);
            CreateCandidateCommand = new RelayCommand(exeCreateCandidate, createCandidateCanExecute);
            MergeCandidatesListCommand = new RelayCommand(exeMergeCandidatesList, mergeCandidatesListCanExecute);
            CreateWorkersCommand = new RelayCommand(exeCreateWorkers, createWorkersCanExecute);
            CreateVendorsCommand = new RelayCommand(exeCreateVendors, createVendorsCanExecute);
            MqUsersSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(exeMqUsersSelectionChanged);
            LtUsersSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(exeLtUsersSelectionChanged);
            CloseCommand = new RelayCommand(() => ownerForm.Close());
        }

        /// <summary>
        /// Prompts only for values that are empty: e-mail first, then full name. A cancelled dialog
        /// returns false at once, so the full-name prompt is never shown after an e-mail cancel. On
        /// true, the ref arguments hold the values to use for the new Language Terminal user.
        /// </summary>
        private bool resolveMissingPropertiesOfUser(UserDetailsViewModel user, ref string username, ref string fullName, ref string email)
        {
            if (String.IsNullOrEmpty(email))
            {
                using (InvalidEmailAddressDialog dialog = new InvalidEmailAddressDialog(username))
                {
                    dialog.ShowDialog(ownerForm);

                    if (dialog.DialogResult == DialogResult.OK)
                    {
                        email = dialog.EmailAddress;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            if (String.IsNullOrEmpty(fullName))
            {
                using (FullNameMissingDialog dialog = new FullNameMissingDialog(username))
                {
                    dialog.ShowDialog(ownerForm);

                    if (dialog.DialogResult == DialogResult.OK)
                    {
                        fullName = dialog.FullName;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one creation candidate per selected server user whose missing data the user
        /// supplied. The candidate is keyed by the server user's SID and uses UsernameWithoutSuffix
        /// as its username. Users that were cancelled stay in MqUsers and are left out of the
        /// result.
        /// </summary>
        private List<LTUserCandidateForMQSUser> resolveMissingProperties(LTUserType userTypeToCreate)
        {
            List<LTUserCandidateForMQSUser> usersToCreate = new List<LTUserCandidateForMQSUser>();
            List<UserDetailsViewModel> usersToRemove = new List<UserDetailsViewModel>();

            foreach (var mqUser in SelectedMqUsers)
            {
                string username = mqUser.UsernameWithoutSuffix;
                string fullName = mqUser.FullName;
                string email = mqUser.Email;

                if (resolveMissingPropertiesOfUser(mqUser, ref username, ref fullName, ref email))
                {
                    // Accepted users are only collected here. They are removed from MqUsers after
                    // all prompts are done, while SelectedMqUsers is still being enumerated by
                    // this loop.
                    usersToRemove.Add(mqUser);

                    LTUserCandidate newLTUser = new LTUserCandidate(username, fullName, email, userTypeToCreate);
                    usersToCreate.Add(new LTUserCandidateForMQSUser(mqUser.UserSID, newLTUser));
                }
            }

            // Removing them locally keeps these users from being picked again while the server job
            // runs. LoadUsers later restores whatever the server still lists.
            foreach (var user in usersToRemove)
            {
                MqUsers.Remove(user);
            }

            return usersToCreate;
        }

        private void createLTWorkers()
        {
            createLTUsers(LTUserType.Login);
        }

        private void createLTImplicitVendors()
        {
            createLTUsers(LTUserType.Vendor);
        }

        /// <summary>
        /// Runs the full creation flow. It resolves missing data, asks the resolver for server-side
        /// conflicts, and walks the user through each conflict. It then sends the remaining
        /// creations and merges as one job. If every candidate was cancelled at the first step, it
        /// returns without reloading, and those users were never removed.
        /// </summary>
        private void createLTUsers(LTUserType userType)
        {
            List<LTUserCandidateForMQSUser> usersToCreate = resolveMissingProperties(userType);
            if (!usersToCreate.Any()) { return; }

            CreateLTUserConflictResolver resolver = new CreateLTUserConflictResolver(serverUrl, usersToCreate);

            // CheckForConflicts must run before resolveConflicts, which drains the conflicts it
            // found through GetNextConflict.
            resolver.CheckForConflicts();
            resolveConflicts(resolver);

            List<MergeUsersInfo> usersToMerge = resolver.UsersToMergeInMQS;
            List<LTUserCandidateForMQSUser> usersReadyToCreate = resolver.UsersReadyToCreate;

            // Every candidate was skipped during conflict handling, but they were already removed
            // from MqUsers. Reloading puts them back into the list.
            if (usersReadyToCreate.Count == 0
                && usersToMerge.Count == 0
            )
            {
                LoadUsers();
                return;
            }

            // The job takes the candidates keyed by the server user's SID. Merges chosen in the
            // conflict dialogs travel separately in usersToMerge.
            Dictionary<Sid, LTUserCandidate> toCreateDict = usersReadyToCreate.ToDictionary(k => k.MQUserSid, v => v.LTUserCandidate);
            CreateLTUsersAndMergeClientJob job = new CreateLTUsersAndMergeClientJob(toCreateDict, usersToMerge, serverUrl, true);

            StartJobAndRefreshUserLists(job);
        }

        /// <summary>
        /// Subscribes a one-shot handler before starting the job, so the lists are rebuilt from
        /// server state after the job ends. The handler runs LoadUsers through the dispatcher,
        /// whichever thread raises the status event.
        /// </summary>
        private void StartJobAndRefreshUserLists(ClientJobMonitoringServerJob<IGuiContextProgressForm> job)
        {
            // Refresh the users only after the job has finished doing everything on the server!
            JobInfo.JobStatusChangedHandler jobFinishedHandler = null;
            // The handler is declared first and assigned here so the lambda can refer to itself
            // when unsubscribing.
            jobFinishedHandler = jobinfo =>
            {
                if (jobinfo.IsExecutionFinished)
                {
                    dispatcher.Invoke(LoadUsers);
                    // Unsubscribing prevents further status changes on the same job from reloading
                    // the lists again.
                    jobinfo.JobStatusChanged -= jobFinishedHandler;
                }
            };
            job.JobInfo.JobStatusChanged += jobFinishedHandler;

            ClientJobExecuter.ExecuteWithHideableProgress(job, this.ownerForm, false, true);
        }

        /// <summary>
        /// Pulls conflicts until the resolver returns null. Each conflict ends up skipped, merged,
        /// or resolved with new properties, or is left as is when a dialog returns OK with no
        /// matching option. E-mail problems are handled before username problems, so one conflict
        /// can show two dialogs.
        /// </summary>
        private void resolveConflicts(CreateLTUserConflictResolver resolver)
        {
            CreateLTUserConflict conflict = resolver.GetNextConflict();

            while (conflict != null)
            {
                LTUserCandidate conflictingCandidate = conflict.Error.UserCandidate;

                // A candidate of a user type that cannot be created is reported and skipped. No
                // other dialog is offered for it.
                if (conflict.Error.Reason.HasFlag(CreateUserErrorReason.CannotCreateUserType))
                {
                    MessageBox.Show(ownerForm, string.Format(
                        RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.WrongUserType"), conflictingCandidate.Username));
                    conflict.Skip();
                    conflict = resolver.GetNextConflict();
                    continue;
                }

                // 1. Try to resolve potential e-mail related errors
                string newEmail = null;
                if (conflict.Error.HasEmailRelatedError())
                {
                    newEmail = resolveEmailRelatedError(conflict);
                    // An empty result means the e-mail dialog already skipped or merged the
                    // conflict, or chose nothing. The username step is bypassed for it.
                    if (String.IsNullOrEmpty(newEmail))
                    {
                        conflict = resolver.GetNextConflict();
                        continue;
                    }
                }

                // 2. Try to resolve potential username errors
                string newUsername = null;
                if (conflict.Error.HasUsernameRelatedError())
                {
                    // Returns null when that dialog skipped or merged the conflict, or chose
                    // nothing.
                    newUsername = resolveUsernameRelatedError(conflict);
                }

                // 3. Potentially update properties of the LTUserCandidate
                if (!String.IsNullOrEmpty(newEmail) || !String.IsNullOrEmpty(newUsername))
                {
                    conflict.ResolveWithNewProperties(newUsername, newEmail);
                }

                conflict = resolver.GetNextConflict();
            }
        }

        private string resolveEmailRelatedError(CreateLTUserConflict conflict)
        {
            // Tested as a flag, so an invalid e-mail takes the invalid-address dialog even when
            // other reasons are set. Every other e-mail error is treated as a conflict with an
            // existing user.
            if (conflict.Error.Reason.HasFlag(CreateUserErrorReason.InvalidEmail))
            {
                return resolveInvalidEmail(conflict);
            }
            else
            {
                return resolveEmailConflict(conflict);
            }
        }

        /// <summary>
        /// Returns the new address only for UseThis. Merge resolves the conflict inside this
        /// method, and Cancel skips it. In both of those cases null is returned, and so is an OK
        /// with any other option.
        /// </summary>
        private string resolveEmailConflict(CreateLTUserConflict conflict)
        {
            var error = conflict.Error;

            using (var dialog = new EmailAddressConflictDialog())
            {
                // Only this exact reason counts as an outside-organization conflict. Any other
                // reason uses the inside variant, which also shows the conflicting user's full
                // name and merged username.
                if (conflict.Error.Reason == CreateUserErrorReason.ExistingUserWithSameEmailOutsideOrg)
                {
                    dialog.InitializeForOutsideOrgConflict(error.UserCandidate.Username, error.UserCandidate.Email);
                }
                else
                {
                    dialog.InitializeForInsideOrgConflict(error.UserCandidate.Username, error.UserCandidate.Email, error.ConflictingLTUser.FullName, error.MergedWithUsername);
                }

                if (dialog.ShowDialog(ownerForm) == DialogResult.OK)
                {
                    if (dialog.SelectedOption == EmailAddressConflictDialog.Option.UseThis)
                    {
                        return dialog.EmailAddress;
                    }
                    else if (dialog.SelectedOption == EmailAddressConflictDialog.Option.Merge)
                    {
                        conflict.ResolveWithMerge();
                    }
                }
                else
                {
                    conflict.Skip();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the corrected address, or skips the conflict and returns null on cancel.
        /// </summary>
        private string resolveInvalidEmail(CreateLTUserConflict conflict)
        {
            var error = conflict.Error;

            using (var dialog = new InvalidEmailAddressDialog(error.UserCandidate.Username, error.UserCandidate.Email))
            {
                if (dialog.ShowDialog(ownerForm) == DialogResult.OK)
                {
                    return dialog.EmailAddress;
                }
                else
                {
                    conflict.Skip();
                }
            }

            return null;
        }

        private string resolveUsernameRelatedError(CreateLTUserConflict conflict)
        {
            // Unlike the e-mail check, this compares the whole reason for equality. A reason with
            // other flags set besides InvalidUsername goes to the conflict dialog.
            if (conflict.Error.Reason == CreateUserErrorReason.InvalidUsername)
            {
                return resolveInvalidUsername(conflict);
            }
            else
            {
                return resolveUsernameConflict(conflict);
            }
        }

        private string resolveInvalidUsername(CreateLTUserConflict conflict)
        {
            var error = conflict.Error;

            using (var dialog = new InvalidUsernameDialog(error.UserCandidate.Username))
            {
                if (dialog.ShowDialog(ownerForm) == DialogResult.OK)
                {
                    return dialog.Username;
                }
                else
                {
                    conflict.Skip();
                }
            }

            return null;
        }

        /// <summary>
        /// Same outcomes as resolveEmailConflict: UseThis returns the new username, Merge resolves
        /// by merge and returns null, and Cancel skips and returns null.
        /// </summary>
        private string resolveUsernameConflict(CreateLTUserConflict conflict)
        {
            var error = conflict.Error;

            using (var dialog = new UsernameConflictDialog())
            {
                if (conflict.Error.Reason == CreateUserErrorReason.ExistingUserWithSameUsernameOutsideOrg)
                {
                    dialog.InitializeForOutsideOrgConflict(error.UserCandidate.Username);
                }
                else
                {
                    dialog.InitializeForInsideOrgConflict(error.UserCandidate.Username, error.ConflictingLTUser.FullName, error.MergedWithUsername);
                }

                if (dialog.ShowDialog(ownerForm) == DialogResult.OK)
                {
                    if (dialog.SelectedOption == UsernameConflictDialog.Option.UseThis)
                    {
                        return dialog.Username;
                    }
                    else if (dialog.SelectedOption == UsernameConflictDialog.Option.Merge)
                    {
                        conflict.ResolveWithMerge();
                    }
                }
                else
                {
                    conflict.Skip();
                }
            }

            return null;
        }

        private bool mergeSingleUsersCanExecute()
        {
            return SelectedMqUsers != null && SelectedLtUsers != null && SelectedMqUsers.Count == 1 && SelectedLtUsers.Count == 1;
        }
        /// <summary>
        /// Merges immediately, with no candidate step, and only when exactly one user is selected
        /// on each side.
        /// </summary>
        private void exeMergeSingleUsers()
        {
            if (!mergeSingleUsersCanExecute()) { return; }

            var mqUser = SelectedMqUsers.Single();
            var ltUser = SelectedLtUsers.Single();

            MergeSingleUsers(mqUser, ltUser);
        }

        private bool createCandidateCanExecute()
        {
            return SelectedMqUsers != null && SelectedLtUsers != null && SelectedMqUsers.Count == 1 && SelectedLtUsers.Count == 1;
        }
        /// <summary>
        /// Queues the one selected pair as a merge candidate instead of merging it now.
        /// </summary>
        private void exeCreateCandidate()
        {
            if (!createCandidateCanExecute()) { return; }
            var mqUser = SelectedMqUsers.Single();
            var ltUser = SelectedLtUsers.Single();

            CreateCandidate(mqUser, ltUser);
        }

        private bool mergeCandidatesListCanExecute()
        {
            return MergeCandidates != null && MergeCandidates.Count > 0;
        }
        private void exeMergeCandidatesList()
        {
            if (!mergeCandidatesListCanExecute()) { return; }

            MergeCandidatesList();
        }

        /// <summary>
        /// Admin only, with at least one server user selected. Vendor creation also allows
        /// ProjectManager.
        /// </summary>
        private bool createWorkersCanExecute()
        {
            return currentLTRole == LTRole.Admin && SelectedMqUsers != null && SelectedMqUsers.Count > 0;
        }

        private bool createVendorsCanExecute()
        {
            return (currentLTRole == LTRole.Admin || currentLTRole == LTRole.ProjectManager) && SelectedMqUsers != null && SelectedMqUsers.Count > 0;
        }

        private void exeCreateWorkers()
        {
            if (!createWorkersCanExecute()) { return; }

            createLTWorkers();
        }

        private void exeCreateVendors()
        {
            if (!createVendorsCanExecute()) { return; }

            // in all cases, we generate "implicit" vendors (direction is inferred later); this is intentional
            createLTImplicitVendors();
        }

        /// <summary>
        /// Mirrors the control's selection change into SelectedMqUsers. Additions are applied
        /// before removals, and each one raises CollectionChanged and so refreshes the tooltips.
        /// </summary>
        private void exeMqUsersSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (object item in e.AddedItems)
            {
                SelectedMqUsers.Add(item as UserDetailsViewModel);
            }

            foreach (object item in e.RemovedItems)
            {
                SelectedMqUsers.Remove(item as UserDetailsViewModel);
            }
        }

        private void exeLtUsersSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (object item in e.AddedItems)
            {
                SelectedLtUsers.Add(item as UserDetailsViewModel);
            }

            foreach (object item in e.RemovedItems)
            {
                SelectedLtUsers.Remove(item as UserDetailsViewModel);
            }
        }

        /// <summary>
        /// MqUsers and LtUsers are replaced, not mutated, on reload and re-sort. The filtered views
        /// must be re-pointed here or they would keep showing the old collection.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == GetPropertyName(() => MqUsers))
            {
                FilteredMqUsers.Source = MqUsers;
            }
            else if (e.PropertyName == GetPropertyName(() => LtUsers))
            {
                FilteredLtUsers.Source = LtUsers;
            }
        }

        private void OnSelectedMqUsersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => CreateWorkersButtonToolTip);
            RaisePropertyChanged(() => CreateVendorsButtonToolTip);
            RaisePropertyChanged(() => MergeButtonToolTip);
            RaisePropertyChanged(() => CreateCandidateButtonToolTip);
        }

        /// <summary>
        /// The Language Terminal selection affects only the one-to-one actions, so only those two
        /// tooltips are re-raised.
        /// </summary>
        private void OnSelectedLtUsersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => MergeButtonToolTip);
            RaisePropertyChanged(() => CreateCandidateButtonToolTip);
        }

        /// <summary>
        /// Removes both users from the lists before the job starts. They are not shown again until
        /// the post-job reload, and only if the server still lists them separately.
        /// </summary>
        public void MergeSingleUsers(UserDetailsViewModel mqUser, UserDetailsViewModel ltUser)
        {
            MqUsers.Remove(mqUser);
            LtUsers.Remove(ltUser);

            MergeUsersClientJob job = new MergeUsersClientJob(new List<UserPair>
            {
                new UserPair(mqUser.UserSID, ltUser.UserSID)
            },
            serverUrl);

            StartJobAndRefreshUserLists(job);
        }

        /// <summary>
        /// Merges one queued pair. The pair is dropped from the candidate list before the job, and
        /// the reload afterwards rebuilds the lists.
        /// </summary>
        public void MergeSingleCandidate(UserPairViewModel userPair)
        {
            MergeCandidates.Remove(userPair);

            MergeUsersClientJob job = new MergeUsersClientJob(new List<UserPair>
            {
                new UserPair(userPair.MqUser.UserSID, userPair.LtUser.UserSID)
            },
            serverUrl);

            StartJobAndRefreshUserLists(job);
        }

        public void MergeCandidatesList()
        {
            // Snapshots the pairs before Clear. Without the copy, the job would be built from an
            // already emptied list.
            var usersToMerge = MergeCandidates.ToList();
            MergeCandidates.Clear();

            MergeUsersClientJob job = new MergeUsersClientJob(
                usersToMerge.ConvertAll(up => new UserPair(up.MqUser.UserSID, up.LtUser.UserSID)),
                serverUrl);

            StartJobAndRefreshUserLists(job);
        }

        /// <summary>
        /// Undoes a candidate pairing. Both users go back to their lists, which are re-sorted by
        /// username.
        /// </summary>
        public void Disconnect(UserPairViewModel userPair)
        {
            MergeCandidates.Remove(userPair);

            addMQUserAndSort(userPair.MqUser);
            addLTUserAndSort(userPair.LtUser);
        }

        public void CreateCandidate(UserDetailsViewModel mqUser, UserDetailsViewModel ltUser)
        {
            // A user can belong to at most one pair. In autoCreateCandidates, when one server user
            // shares an e-mail with two Language Terminal users, the join yields two pairs. The
            // second is ignored here because the server user has already been removed.
            if (!MqUsers.Contains(mqUser) || !LtUsers.Contains(ltUser))
            {
                return;
            }

            MqUsers.Remove(mqUser);
            LtUsers.Remove(ltUser);

            // Inserted at index 0 so the newest pair appears at the top of the candidate list.
            MergeCandidates.Insert(0, new UserPairViewModel(this, mqUser, ltUser));
        }

        public async void LoadUsers()
        {
            await loadUsers();
        }

        public async void LoadUsersAndCreateCandidates()
        {
            await loadUsers();
            autoCreateCandidates();
        }

        /// <summary>
        /// Fetches the server-user list and then the Language Terminal user list on background
        /// tasks, one after the other, and continues on the calling context. It keeps existing
        /// candidates whose two users still exist and rebuilds both plain lists from the rest,
        /// sorted by username.
        /// </summary>
        private async Task loadUsers()
        {
            UserInfoCollection refreshedRentaZoUsers = await Task.Factory.StartNew(() =>
                listUsers(false)
            );

            // The second list holds the Language Terminal users; the user's origin is what
            // separates the two lists.
            UserInfoCollection refreshedLTUsers = await Task.Factory.StartNew(() =>
                listUsers(true)
            );

            // delete user pairs from merge candidate list, if either user can no longer be found
            List<UserPairViewModel> newMergeCandidates = new List<UserPairViewModel>();
            foreach (UserPairViewModel candidate in MergeCandidates)
            {
                // A kept pair's users are removed from the refreshed lists so they are not shown
                // twice. For example, if pair (A, X) survives and the server returns A, B and X,
                // Y, then MqUsers becomes [B] and LtUsers becomes [Y]. A pair whose user vanished
                // is dropped, and its other user reappears in its list.
                if (refreshedRentaZoUsers.Contains(candidate.MqUser.UserSID) && refreshedLTUsers.Contains(candidate.LtUser.UserSID))
                {
                    newMergeCandidates.Add(candidate);
                    refreshedRentaZoUsers.RemoveBySID(candidate.MqUser.UserSID);
                    refreshedLTUsers.RemoveBySID(candidate.LtUser.UserSID);
                }
            }
            MergeCandidates = new ObservableCollection<UserPairViewModel>(newMergeCandidates);

            // keep the rest of RentaZo users and LT users
            MqUsers = new ObservableCollection<UserDetailsViewModel>(refreshedRentaZoUsers.ToList()
            	.ConvertAll(mqUser => new UserDetailsViewModel(true, mqUser.Sid, mqUser.FullName, mqUser.EmailAddress, mqUser.UserName, mqUser.LanguagePairs))
            	.OrderBy(u => u.Username));
            LtUsers = new ObservableCollection<UserDetailsViewModel>(refreshedLTUsers.ToList()
            	.ConvertAll(ltUser => new UserDetailsViewModel(false, ltUser.Sid, ltUser.FullName, ltUser.EmailAddress, ltUser.UserName, ltUser.LanguagePairs))
            	.OrderBy(u => u.Username));
        }

        /// <summary>
        /// The server's normal users (not deleted), either those that come from Language Terminal or the server's own.
        /// </summary>
        private UserInfoCollection listUsers(bool ltUsers)
        {
            // Both calls fetch the same filtered user set from the server. Only the origin test
            // below differs.
            UserInfoCollection users = RemotingObjectFactory.GetSecurityManager(serverUrl).ListUsersFiltered(
                new UserFilterOptions(UserFilterOptions_UserTypes.NormalUsers_NonSubvendorNonServer2Server), false);
            // With ltUsers true, only users of LT origin are kept. With false, every other origin
            // is kept, so each user lands in exactly one of the two lists.
            return new UserInfoCollection(users.Where(user => (user.OriginType == OriginType.LT) == ltUsers));
        }

        /// <summary>
        /// Proposes pairs in three passes of decreasing confidence: equal e-mail, then equal full
        /// name, then equal username without suffix. Each pass joins the current lists, so users
        /// paired in an earlier pass no longer take part. Matching is exact and case-sensitive.
        /// </summary>
        private void autoCreateCandidates()
        {
            if (MqUsers.Count == 0 || LtUsers.Count == 0)
            {
                return;
            }

            // 1. find by equal emails
            List<UserPairViewModel> equalEmails = (from mq in MqUsers
                                                   join lt in LtUsers on mq.Email equals lt.Email
                                                   where !string.IsNullOrEmpty(mq.Email) && !string.IsNullOrEmpty(lt.Email)
                                                   select new UserPairViewModel(this, mq, lt)).ToList();
            foreach (UserPairViewModel pair in equalEmails)
            {
                CreateCandidate(pair.MqUser, pair.LtUser);
            }

            // 2. find by equal fullnames
            List<UserPairViewModel> equalFullnames = (from mq in MqUsers
                                                      join lt in LtUsers on mq.FullName equals lt.FullName
                                                      where !string.IsNullOrEmpty(mq.FullName) && !string.IsNullOrEmpty(lt.FullName)
                                                      select new UserPairViewModel(this, mq, lt)).ToList();
            foreach (UserPairViewModel pair in equalFullnames)
            {
                CreateCandidate(pair.MqUser, pair.LtUser);
            }

            // 3. find by equal usernames without suffix
            List<UserPairViewModel> equalLocalParts = (from mq in MqUsers
                                                       join lt in LtUsers on mq.UsernameWithoutSuffix equals lt.UsernameWithoutSuffix
                                                       where !string.IsNullOrEmpty(mq.UsernameWithoutSuffix) && !string.IsNullOrEmpty(lt.UsernameWithoutSuffix)
                                                       select new UserPairViewModel(this, mq, lt)).ToList();
            foreach (UserPairViewModel pair in equalLocalParts)
            {
                CreateCandidate(pair.MqUser, pair.LtUser);
            }
        }

        /// <summary>
        /// Adds the user and rebuilds the collection in username order. The assignment raises
        /// PropertyChanged, and OnPropertyChanged then points the filtered view at the new
        /// collection.
        /// </summary>
        private void addMQUserAndSort(UserDetailsViewModel mqUser)
        {
            MqUsers.Add(mqUser);
            MqUsers = new ObservableCollection<UserDetailsViewModel>(MqUsers.OrderBy(u => u.Username));
        }

        private void addLTUserAndSort(UserDetailsViewModel mqUser)
        {
            LtUsers.Add(mqUser);
            LtUsers = new ObservableCollection<UserDetailsViewModel>(LtUsers.OrderBy(u => u.Username));
        }
    }
}
