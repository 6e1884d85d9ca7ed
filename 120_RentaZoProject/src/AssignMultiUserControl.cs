/*
 * Lets the user decide how one role of one or more documents is assigned: to a single user, by
 * distributing documents, by FirstAccept or GroupSourcing among several users, or to a subvendor
 * group. Init works out the assignment all the documents share and uses it to preset the mode
 * radios, the deadlines and the preselected users, then fills userAndGroupList. Every filter
 * control then calls updateUserAndGroupList, which binds the matching subset to the grid and
 * raises VisibleUserListChanged. Selection is kept in the Selected flag of each item in
 * userAndGroupList, so it outlasts filtering; getSelectedUsers later turns the selected users and
 * groups into a deduplicated user list through the security manager. The host reads AssignmentData
 * and ValidateSettings and talks to the control through DeadlineModeChanged,
 * UpdateControlsByDeadlineMode and VirtualAssignmentChanged; Init has to run first, because the
 * handlers rely on the managers and lists it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common.Data;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.Security;
using RentaZo.Controls.Security;
using RentaZo.Utils.Gui;
using RentaZo.Security;
using RentaZo.Common;
using RentaZo.Controls.ResFx;
using Bridarix.Utils;

namespace RentaZo.Project
{
    public partial class AssignMultiUserControl : UserControl, IAssignUserControl
    {
        /// <summary>
        /// Security manager for the server passed to Init. IsUserInSelectedGroup and
        /// getSelectedUsers ask it for group members, so both fail if they run before Init has set
        /// it.
        /// </summary>
        private ISecurityManager userManager;
        /// <summary>
        /// Project manager for the same server. Only the two status links use it, to fetch
        /// FirstAccept and GroupSourcing details on demand.
        /// </summary>
        private IServerProjectManager serverProjectManager;
        /// <summary>
        /// Master list of every enabled, non-guest user and group, each with its own Selected flag.
        /// Filtering never removes items from it, so a selection on a row that is currently hidden
        /// survives and is still read by getSelectedUsers.
        /// </summary>
        private SortableBindingList<SelectableUserAndGroupBaseInfoGui> userAndGroupList = new SortableBindingList<RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui>();
        /// <summary>
        /// The subset of userAndGroupList that is bound to the grid. updateUserAndGroupList
        /// rebuilds it, llSort_LinkClicked replaces it with a reordered copy, and sortItems sorts
        /// it in place.
        /// </summary>
        private SortableBindingList<SelectableUserAndGroupBaseInfoGui> filteredList = new SortableBindingList<RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui>();
        /// <summary>
        /// Index of the "Selected" check box column, the first column the designer adds to the
        /// grid. The header check box, the mouse handlers and the check box enabling helpers all
        /// address that column through this constant.
        /// </summary>
        private const int MembershipColumnIdx = 0;
        /// <summary>
        /// Set by Init. In this mode the subvendor deadlines are merged with the document
        /// deadlines, and setSubVendorControls hides the subvendor group box and the
        /// calculated-deadline controls.
        /// </summary>
        private bool isSubVendorMode = false;
        /// <summary>
        /// Read by IsEligible and getSelectedUsers to decide whether PackagesOnly users can be
        /// offered, and which warning text applies when they come in through a group.
        /// </summary>
        private bool allowPackageCreation = false;
        /// <summary>
        /// Assignment types the host forbids. updateControlEnabledStates and
        /// UpdateControlsByDeadlineMode disable the matching radio buttons, so the set must be
        /// assigned before either of them runs.
        /// </summary>
        private HashSet<AssignmentType> disabledAssignmentTypes;

        /// <summary>
        /// Raised with the new check state whenever cbUseCalculatedDeadlines changes, including
        /// when the host itself sets it through UpdateControlsByDeadlineMode.
        /// </summary>
        public event DeadlineModeChangedHandler DeadlineModeChanged;
        /// <summary>
        /// Forwards the calculation method link click unchanged, with the original sender and
        /// arguments.
        /// </summary>
        public event LinkLabelLinkClickedEventHandler CalculateDeadlinePressed;
        /// <summary>
        /// Raised at the end of each rebuild of the visible list, after VisibleUserGuids already
        /// holds the new set of Guids.
        /// </summary>
        public event Action<AssignMultiUserControl> VisibleUserListChanged;

        /// <summary>
        /// Raised when the mode, the role check box, the deadline or a grid selection changes, so
        /// that a host can recompute whatever it derives from the current settings.
        /// </summary>
        public event Action<AssignMultiUserControl> VirtualAssignmentChanged;

        /// <summary>
        /// Passed, together with documentGuid and the role id, to the GroupSourcing status query.
        /// </summary>
        Guid serverProjectGuid;
        /// <summary>
        /// The full collection handed to Init, disabled entries included. getUserName searches it,
        /// so only enabled users resolve to a name.
        /// </summary>
        UserAndGroupBaseInfoCollection allUsersAndGroups = null;
        /// <summary>
        /// Key of the document when Init gets exactly one. It is set back to Guid.Empty as soon as
        /// a second document is seen, which keeps both status links disabled for multi-document
        /// selections.
        /// </summary>
        Guid documentGuid;
        /// <summary>
        /// The assignment shared by all documents, or null when they differ. It drives preselection
        /// in Init, the two status links and the lock on a taken FirstAccept document.
        /// </summary>
        DocumentAssignmentInfo oldDocumentAssignment = null;

        /// <summary>
        /// Guids of the project members; the "Project users" option hides everyone else.
        /// </summary>
        List<Guid> serverProjectUserGuids;
        /// <summary>
        /// True only when more than one document is involved and at least one FirstAccept document
        /// has status DocTaken. In that case switching the mode to FirstAccept is refused.
        /// </summary>
        bool selectionContainsTakenDocument = false;
        /// <summary>
        /// Group whose members are cached in usersInSelectedGroup. Because of this cache, changing
        /// the other filters does not query the server again.
        /// </summary>
        Sid selectedGroupSid;
        UserInfoCollection usersInSelectedGroup;

        private String serverUrl = null;
        /// <summary>
        /// Guids that match the language pair within the project scope. When "All users from" is
        /// checked, updateUserAndGroupList uses allUserGuidsMatchingLanguage instead.
        /// </summary>
        private List<Guid> usersMatchingLanguage;
        private List<Guid> allUserGuidsMatchingLanguage;
        /// <summary>
        /// Set while a taken FirstAccept assignment is shown. The grid click handler then shows a
        /// warning instead of changing the selection.
        /// </summary>
        private bool blockChangeBiddingUsers = false;
        /// <summary>
        /// Guids that IsEligible excludes when initializedForRole is 1000. ValidateSettings also
        /// counts them to reject mixing these users with other users.
        /// </summary>
        private HashSet<Guid> icrUserGuids;
        /// <summary>
        /// Role value passed to Init. Only the value 1000 changes eligibility.
        /// </summary>
        private ushort initializedForRole;

        /// <summary>
        /// Local time exactly as shown in the picker. AssignmentData converts the same value to
        /// UTC.
        /// </summary>
        public DateTime Deadline
        {
            get { return dtpDeadline.Value; }
        }

        /// <summary>
        /// Grid column used for sorting. The designer's column order is Selected, Status, Name,
        /// Full name, Languages, so index 2 makes every list start sorted by name ascending.
        /// </summary>
        private int sortColumnIndex = 2;
        private SortOrder sortOrder = SortOrder.Ascending;

        /// <summary>
        /// Guids of the rows currently shown, rebuilt together with filteredList. It is null until
        /// updateUserAndGroupList runs for the first time.
        /// </summary>
        public List<Guid> VisibleUserGuids { get; private set; }

        /// <summary>
        /// Result of ServerAuthCodeProvider.IsMagical for the server. It enables the subvendor
        /// group setup in Init and, in setSubVendorControls, leaves rbAssignSubVendor enabled.
        /// </summary>
        private bool magicalServer = false;

        public AssignMultiUserControl()
        {
            InitializeComponent();
            
            // At design time only the designer layout is built. The localization, the check box
            // header and the culture-based date formats are skipped.
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Replaces the header of the Selected column with a check box header. It starts
            // disabled until UpdateGridSelectionOptions enables it for multi-user modes while the
            // role check box is checked.
            DatagridViewCheckBoxHeaderCell chkHeader = new DatagridViewCheckBoxHeaderCell();
            chkHeader.Enabled = false;
            DatagridViewCheckBoxHeaderCell datagridHeaderCell = (DatagridViewCheckBoxHeaderCell)chkHeader;
            this.userAndGroupBaseInfoDataGridView.Columns[MembershipColumnIdx].HeaderCell = datagridHeaderCell;
            this.userAndGroupBaseInfoDataGridView.Columns[MembershipColumnIdx].ReadOnly = false;
            this.userAndGroupBaseInfoDataGridView.Columns[MembershipColumnIdx].HeaderText = "";
            // These two handlers keep the header check box in step with the row check boxes. The
            // designer wires a separate ColumnHeaderMouseClick handler for sorting, so a header
            // click runs both.
            this.userAndGroupBaseInfoDataGridView.CellMouseUp += UserAndGroupBaseInfoDataGridView_CellMouseUp;
            this.userAndGroupBaseInfoDataGridView.ColumnHeaderMouseClick += UserAndGroupBaseInfoDataGridView_ColumnHeaderMouseClick;
            userAndGroupList = new SortableBindingList<SelectableUserAndGroupBaseInfoGui>();
            filteredList = new SortableBindingList<SelectableUserAndGroupBaseInfoGui>();

            // The designer's Short format shows only the date. The custom format adds the time in
            // the current culture's patterns; under en-US, for example, the result is "M/d/yyyy
            // h:mm tt".
            string dateLocaleFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            dtpDeadline.Format = DateTimePickerFormat.Custom;
            dtpDeadline.CustomFormat = dateLocaleFormat;

            dtpBiddingDeadline.Format = DateTimePickerFormat.Custom;
            dtpBiddingDeadline.CustomFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern+ " " + 
                System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;


            setTooltips();
        }

        /// <summary>
        /// Reacts only to a click on the check box header, and only while that header is enabled;
        /// in single-user mode or with the role check box cleared, the click does nothing here.
        /// </summary>
        private void UserAndGroupBaseInfoDataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (IsCheckSelectionHeader(e.ColumnIndex, e.RowIndex))
	        {
                DatagridViewCheckBoxHeaderCell headerCell = userAndGroupBaseInfoDataGridView.Columns[MembershipColumnIdx].HeaderCell as DatagridViewCheckBoxHeaderCell;
                if (headerCell.Enabled)
                    HeaderCheckboxCellClicked(headerCell.IsChecked);
	        }
        }

        /// <summary>
        /// Acts on the header state as it was before the click. Unchecked or Indeterminate selects
        /// every visible row, while Checked clears the visible rows after a confirmation. Example:
        /// 4 visible rows with 1 selected show Indeterminate, so a click selects all 4.
        /// </summary>
        private void HeaderCheckboxCellClicked(CheckState CheckBoxClicked)
        {
            if ((CheckBoxClicked == CheckState.Indeterminate) || (CheckBoxClicked == CheckState.Unchecked))
                SelectAll();
            else
                ClearSelection(false);

            // Refreshes the grid from the Selected flags, even when the clear was cancelled in the
            // confirmation dialog.
            userAndGroupBaseInfoGuiBindingSource.ResetBindings(false);
        }

        private bool IsCheckSelectionHeader(int columnIndex, int rowIndex)
        {
            // In DataGridView mouse events a row index of -1 denotes the column header row.
            return (columnIndex == MembershipColumnIdx && rowIndex == -1);
        }

        private void UserAndGroupBaseInfoDataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only data rows of the check box column matter here. The pending edit is committed
            // first so the header state is recounted from the updated value.
            if (e.ColumnIndex == MembershipColumnIdx && e.RowIndex >= 0)
            {
                userAndGroupBaseInfoDataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                UpdateSelectAllCheckState();
            }
        }

        /// <summary>
        /// Summarizes the visible rows only. An empty grid or no selected rows gives Unchecked, all
        /// rows selected gives Checked, and anything in between gives Indeterminate; for example, 5
        /// rows with 2 selected give Indeterminate. Hidden selected items do not affect the header.
        /// </summary>
        private void UpdateSelectAllCheckState()
        {
            DatagridViewCheckBoxHeaderCell headerCell = userAndGroupBaseInfoDataGridView.Columns[MembershipColumnIdx].HeaderCell as DatagridViewCheckBoxHeaderCell;

            // Every grid row is bound through the binding source to a
            // SelectableUserAndGroupBaseInfoGui, so the cast yields the item holding the Selected
            // flag.
            var rows = userAndGroupBaseInfoDataGridView.Rows.OfType<DataGridViewRow>().Select(x => x.DataBoundItem as RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui);
            if (rows.Any() && rows.All(x => x.Selected))
                headerCell.SetState(CheckState.Checked);
            else if (rows.Any(x => x.Selected))
                headerCell.SetState(CheckState.Indeterminate);
            else
                headerCell.SetState(CheckState.Unchecked);

            // Copies the new state into the cell value so the grid repaints the header with it.
            headerCell.Value = headerCell.IsChecked;
        }

        /// <summary>
        /// Exposes the caption of the top check box to the designer, so each instance placed on a
        /// form can label its own role.
        /// </summary>
        [Category("Appearance")]
        [Description("Check box text")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string CheckBoxText
        {
            get { return cbAssingThisRole.Text; }
            set { cbAssingThisRole.Text = value; }
        }

        /// <summary>
        /// Arrangement depends on the final size, so it runs on load and again on every resize. On
        /// screens above 96 DPI the helper also adjusts the grid's image columns, which here means
        /// the Status column.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            arrangeControls();
			using (Graphics g = this.CreateGraphics()) {
				if (g.DpiX > 96) {
					DataGridViewImageColumnHelper.AdjustImageColumnsOnHighDpi(userAndGroupBaseInfoDataGridView);
				}
			}
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            arrangeControls();
        }

        /// <summary>
        /// Makes the split container fill the control, leaving 35 pixels at the bottom, and
        /// right-aligns the calculation link to horizontalLine1 so the calculated-deadline check
        /// box ends where the link begins. Example with the designer values: the line ends at 673,
        /// so a preferred link width of 130 gives Left 543 and a check box width of 543 − 312 =
        /// 231.
        /// </summary>
        private void arrangeControls()
        {
            splitContainer.Width = Width;
            splitContainer.Height = Height - 35;
            lnkCalculationMethod.Width = lnkCalculationMethod.PreferredWidth;
            lnkCalculationMethod.Left = horizontalLine1.Right - lnkCalculationMethod.Width;
            cbUseCalculatedDeadlines.Width = lnkCalculationMethod.Left - cbUseCalculatedDeadlines.Left;
        }

        /// <summary>
        /// Prepares the control for one role of the given documents. It stores the context, derives
        /// the common assignment type, assignment and deadline, presets the radios and the
        /// preselected users, fills the grid and the group dropdown, and optionally sets up the
        /// subvendor control. It finishes by applying the role check box and the enabled states.
        /// </summary>
        public void Init(string serverUrl, Guid serverProjectGuid, HashSet<AssignmentType> disabledAssignmentTypes, 
            Dictionary<Guid, DocumentAssignmentInfo> documentAssignments, UserAndGroupBaseInfoCollection usersAndGroups,
            List<Guid> serverProjectUserGuids, List<Guid> usersMatchingLanguage, List<Guid> allUserGuidsMatchingLanguage, bool checkAssignThisRole, 
            bool isSubvendorMode, bool allowPackageCreation, HashSet<DateTime> subvendorDeadlines, bool deadlineIsEditable,
            HashSet<Guid> icrUserGuids, ushort initializedForRole)
        {
            // The fields are stored before any radio is set. Setting rbBidding or rbChaotsourcing
            // below raises handlers that call updateControlEnabledStates, and that method reads
            // disabledAssignmentTypes.
            this.serverUrl = serverUrl;

            this.serverProjectGuid = serverProjectGuid;
            this.disabledAssignmentTypes = disabledAssignmentTypes;
            this.userManager = RemotingObjectFactory.GetSecurityManager(serverUrl);
            this.serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
            this.allUsersAndGroups = usersAndGroups;
            this.serverProjectUserGuids = serverProjectUserGuids;
            this.usersMatchingLanguage = usersMatchingLanguage;
            this.allUserGuidsMatchingLanguage = allUserGuidsMatchingLanguage;
            this.isSubVendorMode = isSubvendorMode;
            this.allowPackageCreation = allowPackageCreation;
            this.initializedForRole = initializedForRole;
            this.icrUserGuids = icrUserGuids;

            magicalServer = ServerAuthCodeProvider.Instance.IsMagical(serverUrl);
            
            DateTime now = DateTime.Now;
            // Collects the users to preselect in every mode: the single assignee, the FirstAccept
            // users or the GroupSourcing users.
            List<Guid> biddingUserList = new List<Guid>();            

            // Distinct runtime types of the assignments. A single entry means all documents use
            // the same kind of assignment.
            HashSet<Type> assignmentTypeSettings = new HashSet<Type>();
            // Distinct local deadlines. Because this is a set, three documents due at the same
            // instant count as one deadline.
            HashSet<DateTime> deadLines = new HashSet<DateTime>();

            foreach (DocumentAssignmentInfo detailedStatus in documentAssignments.Values)
            {
                assignmentTypeSettings.Add(detailedStatus.GetType());
                // Unassigned documents contribute no deadline.
                if (!(detailedStatus is NoUserAssignmentInfo))
                    deadLines.Add(detailedStatus.Deadline.ToLocalTime());
                // The taken check applies only to selections of more than one document, and it
                // stops once a taken document has been found.
                if (documentAssignments.Count > 1 && !selectionContainsTakenDocument)
                {
                    if (detailedStatus is BiddingDocumentAssignmentDetailsInfo)
                    {
                        BiddingDocumentAssignmentDetailsInfo biddingStatus = (detailedStatus as BiddingDocumentAssignmentDetailsInfo);
                        if (biddingStatus.BiddingStatus == BiddingStatus.DocTaken)
                            selectionContainsTakenDocument = true;
                    }
                }
            }
            // With mixed types none of these branches runs. No mode radio is preset, and Panel1,
            // which shows lblMixedValues, stays visible.
            if (assignmentTypeSettings.Count == 1) // Assigned with the same type
            {
                if (assignmentTypeSettings.First() == typeof(NoUserAssignmentInfo))
                {
                    // Unassigned documents start in single-user mode with an empty
                    // NoUserAssignmentInfo as the common state. Neither status link accepts that
                    // state.
                    rbSingleUser.Checked = true;
                    oldDocumentAssignment = new NoUserAssignmentInfo();
                    splitContainer.Panel1Collapsed = true;
                }
                else if (assignmentTypeSettings.First() == typeof(SingleUserRoleAssignmentDetailsInfo))
                {
                    rbSingleUser.Checked = true;
                    
                    // Finds the common assignment. The first document becomes the candidate, any
                    // second document resets documentGuid to Guid.Empty, and the first mismatch
                    // drops the candidate. Example: documents A and B both assigned to user U keep
                    // the candidate with an empty documentGuid; if B is assigned to V instead, the
                    // candidate becomes null and the mixed-values label stays.
                    foreach (KeyValuePair<Guid, DocumentAssignmentInfo> item in documentAssignments)
                    {
                        if (oldDocumentAssignment == null)
                        {
                            documentGuid = item.Key;
                            oldDocumentAssignment = item.Value;
                        }
                        else 
                        {
                            documentGuid = Guid.Empty;
                            if (!oldDocumentAssignment.AssignmentEquals(item.Value))
                            {
                                oldDocumentAssignment = null;
                                break;
                            }
                        }
                    }
                    if (oldDocumentAssignment != null)
                    {
                        // AssignedUserGuid is nullable, and its value is unwrapped here.
                        biddingUserList.Add(
                            ((oldDocumentAssignment as SingleUserRoleAssignmentDetailsInfo).AssignedUserGuid).Value);
                        splitContainer.Panel1Collapsed = true;
                    }
                }
                else if (assignmentTypeSettings.First() == typeof (BiddingDocumentAssignmentDetailsInfo))
                {
                    // If a taken document is among several, FirstAccept stays unchecked, so no
                    // mode is preset. Setting it to true raises rbBidding_CheckedChanged, which
                    // checks the same flag.
                    rbBidding.Checked = !selectionContainsTakenDocument;
                    // Uses the same candidate-and-mismatch scan as the single-user branch, on the
                    // FirstAccept details.
                    foreach (KeyValuePair<Guid, DocumentAssignmentInfo> item in documentAssignments)
                    {
                        BiddingDocumentAssignmentDetailsInfo biddingItem = (item.Value as BiddingDocumentAssignmentDetailsInfo);
                        if (oldDocumentAssignment == null)
                        {
                            documentGuid = item.Key;
                            oldDocumentAssignment = biddingItem;
                        }
                        else
                        {
                            documentGuid = Guid.Empty;
                            if (!oldDocumentAssignment.AssignmentEquals(biddingItem))
                            {
                                oldDocumentAssignment = null;
                                break;
                            }
                        }
                    }
                    // Preselects the users who were offered the documents and restores their
                    // response deadline in local time.
                    if (oldDocumentAssignment != null)
                    {
                        BiddingDocumentAssignmentDetailsInfo oldBiddingDocAssignment = (oldDocumentAssignment as BiddingDocumentAssignmentDetailsInfo);
                        foreach (BiddingUser bidUser in oldBiddingDocAssignment.BiddingUsers)
                        {
                            biddingUserList.Add(bidUser.UserGuid);
                        }
                        dtpBiddingDeadline.Value = oldBiddingDocAssignment.BiddingDeadline.ToLocalTime();
                        splitContainer.Panel1Collapsed = true;
                    }
                }
                else if (assignmentTypeSettings.First() == typeof(ChaotsourcingDocumentAssignmentDetailsInfo))
                {
                    // Uses the same scan for GroupSourcing; a matching common assignment
                    // preselects its user list.
                    rbChaotsourcing.Checked = true;
                    foreach (KeyValuePair<Guid, DocumentAssignmentInfo> item in documentAssignments)
                    {
                        ChaotsourcingDocumentAssignmentDetailsInfo chaotItem = (item.Value as ChaotsourcingDocumentAssignmentDetailsInfo);
                        if (oldDocumentAssignment == null)
                        {
                            documentGuid = item.Key;
                            oldDocumentAssignment = item.Value;
                        }
                        else
                        {
                            documentGuid = Guid.Empty;
                            if (!oldDocumentAssignment.AssignmentEquals(item.Value))
                            {
                                oldDocumentAssignment = null;
                                break;
                            }
                        }
                    }
                    if (oldDocumentAssignment != null)
                    {
                        ChaotsourcingDocumentAssignmentDetailsInfo oldChaotItem = (oldDocumentAssignment as ChaotsourcingDocumentAssignmentDetailsInfo);
                        biddingUserList.AddRange(oldChaotItem.UserGuids);
                        splitContainer.Panel1Collapsed = true;
                    }
                }
                else if(assignmentTypeSettings.First() == typeof(SubvendorAssignmentDetailsInfo))
                {
                    // Subvendor assignments show single-user mode without preselecting anyone.
                    rbSingleUser.Checked = true;
                    splitContainer.Panel1Collapsed = true;
                }
                
                // Outside subvendor mode the picker shows the single common deadline. When
                // deadlines differ or none exist, as with only unassigned documents, it shows the
                // current time.
                if (!isSubVendorMode)
                {
                    if (deadLines.Count == 1)
                        dtpDeadline.Value = deadLines.First();
                    else
                        dtpDeadline.Value = DateTime.Now;
                }
            }
            //sub-vendoring
            if (isSubvendorMode)
            {
                // With no document deadlines the subvendor deadlines decide what is shown. If
                // there are none, the picker keeps its current value.
                if (deadLines.Count == 0)
                {                    
                    if (subvendorDeadlines.Count == 1)
                    {
                        DateTime useSubvendorDeadline = subvendorDeadlines.First().ToLocalTime();
                        dtpDeadline.Value = useSubvendorDeadline.ToLocalTime();
                        if (!deadlineIsEditable)
                        {
                            // lblFixedDeadline occupies the same position as dtpDeadline in the
                            // designer, and dtpDeadline is hidden below when the deadline is not
                            // editable, so the label replaces it.
                            lblFixedDeadline.Text = string.Format("{0} {1}", useSubvendorDeadline.ToShortDateString(), useSubvendorDeadline.ToShortTimeString());
                            lblFixedDeadline.Visible = true;
                        }
                    }
                    else if (subvendorDeadlines.Count > 1)
                    {
                        // Several subvendor deadlines show the earliest one. If they cannot be
                        // edited, lblFixedSVDeadlines becomes visible, and ValidateSettings then
                        // refuses a local assignment.
                        dtpDeadline.Value = subvendorDeadlines.Min().ToLocalTime();
                        if (!deadlineIsEditable)
                            lblFixedSVDeadlines.Visible = true;
                    }
                }
                else
                {
                    // Document and subvendor deadlines are merged into one set. Example: a
                    // document due at D plus a subvendor deadline equal to D leave one entry, so D
                    // is shown; a different subvendor deadline leaves two entries, so the picker
                    // shows now and, when not editable, the mixed warning appears.
                    foreach (DateTime item in subvendorDeadlines)
                    {
                        deadLines.Add(item.ToLocalTime());
                    }
                    if (deadLines.Count == 1)
                    {
                        dtpDeadline.Value = deadLines.First();
                        if (!deadlineIsEditable)
                        {
                            lblFixedDeadline.Text = string.Format("{0} {1}", deadLines.First().ToShortDateString(), deadLines.First().ToShortTimeString());
                            lblFixedDeadline.Visible = true;
                        }
                    }
                    else
                    {
                        dtpDeadline.Value = DateTime.Now;
                        if (!deadlineIsEditable)
                            lblFixedSVDeadlines.Visible = true;
                    }
                }
            }

            dtpDeadline.Visible = deadlineIsEditable;
            
            // Rebuilds the master list without disabled entries and without the guest account.
            // Each item starts selected when its Guid is in the preselection list.
            userAndGroupList = new SortableBindingList<SelectableUserAndGroupBaseInfoGui>();
            foreach (UserAndGroupBaseInfo baseInfo in usersAndGroups)
            {
                if (!baseInfo.Disabled && baseInfo.Sid != Sid.BuiltInSids.guest)
                {
                    SelectableUserAndGroupBaseInfoGui baseInfoGui = new SelectableUserAndGroupBaseInfoGui(baseInfo, biddingUserList.Contains(baseInfo.Sid.Guid));
                    userAndGroupList.Add(baseInfoGui);
                    
                }
            }
            // The filter runs before the group dropdown is filled. On the first Init, cbUserGroups
            // has no data source yet, so IsUserInSelectedGroup lets every item through.
            updateUserAndGroupList();
            SetGroupDropdownContent();

            // The subvendor group setup runs only for magical servers outside subvendor mode. Each
            // document's assignment is wrapped in a per-document collection keyed by its role id.
            if (magicalServer && !isSubVendorMode)
            {
                GroupInfoCollection allUsersAndGroupsOnThisServer = RemotingObjectFactory.GetSecurityManager(serverUrl).ListSubvendorGroups(false);
                assignSubVendorGroupControl.Visible = false; // to prevent enforced update while initializing!
                Dictionary<Guid, DocumentAssignmentInfoCollection2> docAssignments = new Dictionary<Guid, DocumentAssignmentInfoCollection2>();
                foreach (var item in documentAssignments)
                {
                    DocumentAssignmentInfoCollection2 docAssignment = new DocumentAssignmentInfoCollection2();
                    docAssignment[item.Value.RoleId] = item.Value;
                    docAssignments[item.Key] = docAssignment;
                }
                assignSubVendorGroupControl.Init(allUsersAndGroupsOnThisServer, docAssignments);
                // If the control reports pure subvendor data and the server version supports
                // subvendor assignment per role, the subvendor radio is checked. Through
                // onAssmtModeChanged, that hides the mode and user groups and shows the subvendor
                // control.
                if (assignSubVendorGroupControl.InitDataPureSubVendor)
                {
                    if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.SubvendorAssignmentForRole, serverUrl))
                        rbAssignSubVendor.Checked = true;
                }
            }
                        
            // Set late, so that its handler, which runs if the value changes, sees the prepared
            // lists. The explicit call below applies the enabled states even when the value does
            // not change.
            cbAssingThisRole.Checked = checkAssignThisRole;
            // Subscribed only now, so setting the deadline values above does not raise
            // VirtualAssignmentChanged.
            dtpDeadline.ValueChanged += new EventHandler(dtpDeadline_ValueChanged);
            updateControlEnabledStates();
        }

        /// <summary>
        /// Fills the group filter with every group in the master list, headed by an entry whose Sid
        /// is Sid.Empty; IsUserInSelectedGroup treats that entry as no group filter. The anonymous
        /// items bind through their Name and Sid property names.
        /// </summary>
        private void SetGroupDropdownContent()
        {
            var list = userAndGroupList.Select(userAndGroup => userAndGroup.GetBaseInfo())
                .Where(baseInfo => baseInfo.UserOrGroup == UserOrGroup.Group)
                .Select(baseInfo => new { Name = baseInfo.Name, Sid = baseInfo.Sid })
                .ToList();

            list.Insert(0, new { Name = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.GroupsDropDown.AllGroups"), Sid = Sid.Empty });
            cbUserGroups.DataSource = list;
            cbUserGroups.DisplayMember = "Name";
            cbUserGroups.ValueMember = "Sid";
            // Assigning the data source and the index can raise SelectedIndexChanged, which reruns
            // updateUserAndGroupList with the first entry selected.
            cbUserGroups.SelectedIndex = 0;
        }

        /// <summary>
        /// Hides the subvendor group box in subvendor mode, when asked to hide it, or when the
        /// server is below the version needed for subvendor assignment per role. In subvendor mode
        /// it also hides the calculated-deadline check box and link.
        /// </summary>
        private void setSubVendorControls(bool showSubVendorControls)
        {
            if(isSubVendorMode || 
                (!showSubVendorControls || !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.SubvendorAssignmentForRole, serverUrl)))
            {
                gbSubvendorMode.Visible = false;
                if (isSubVendorMode)
                {
                    cbUseCalculatedDeadlines.Visible = false;
                    lnkCalculationMethod.Visible = false;
                }
                return;
            }
            // When the box stays visible, the subvendor option is disabled unless the server is
            // magical.
            if (!magicalServer)
                rbAssignSubVendor.Enabled = false;
        }

        /// <summary>
        /// Rebuilds the grid's list from the master list. Each item must pass IsEligible and then,
        /// combined with AND, the text, project scope, all-users toggle, language and group
        /// filters; VisibleUserGuids mirrors the result.
        /// </summary>
        private void updateUserAndGroupList()
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;

            // Binding is suspended so the grid does not refresh on each intermediate change while
            // the data source and the sort are replaced.
            userAndGroupBaseInfoGuiBindingSource.SuspendBinding();
            filteredList = new SortableBindingList<SelectableUserAndGroupBaseInfoGui>();
            VisibleUserGuids = new List<Guid>();

            foreach (SelectableUserAndGroupBaseInfoGui baseInfo in userAndGroupList)
            {
                UserAndGroupBaseInfo userAndGroupInfo = baseInfo.GetBaseInfo();
                
                // Items the current mode cannot use are deselected as well as hidden, so a
                // selection never carries over into a mode that forbids it. Items hidden only by
                // the other filters keep their Selected flag.
                if (!IsEligible(userAndGroupInfo))
                {
                    baseInfo.Selected = false;
                    continue;
                }

                bool isEligible = true;
                // Case-insensitive substring match on Name, applied only when the box is checked
                // and the text is not empty. For example, "trans" matches both "Translators" and
                // "TRANS_team".
                if (cbFilterByText.Checked && tbFilter.Text.Length > 0)
                {
                    if (baseInfo.Name.IndexOf(tbFilter.Text, StringComparison.InvariantCultureIgnoreCase) == -1)
                    {
                        isEligible = false;
                    }
                }
                if (rbProjectUsers.Checked)
                {
                    if (!serverProjectUserGuids.Contains(userAndGroupInfo.Sid.GetGuid()))
                    {
                        isEligible = false;
                    }
                }
                
                // "All users from" with rentaZo TMS unchecked shows no one.
                if (rbAllUsersFrom.Checked && !cbRentazoServer.Checked)
                {
                    isEligible = false;
                }

                // The language filter uses the Guid list that matches the chosen scope: the
                // project list by default, or the all-users list when "All users from" is checked.
                List<Guid> usersMatchingLang = usersMatchingLanguage;
                if (rbAllUsersFrom.Checked)
                    usersMatchingLang = allUserGuidsMatchingLanguage;
                
                if (cbFilterByLanguage.Checked)
                {
                    if (!usersMatchingLang.Contains(userAndGroupInfo.Sid.GetGuid()))
                    {
                        isEligible = false;
                    }
                }                
                
                // The group filter comes last and is combined with the earlier result by AND.
                isEligible &= IsUserInSelectedGroup(userAndGroupInfo);

                if (isEligible)
                {
                    filteredList.Add(baseInfo);
                    VisibleUserGuids.Add(userAndGroupInfo.Sid.Guid);
                }
            }

            userAndGroupBaseInfoGuiBindingSource.DataSource = filteredList;
            // Applies the current sort column and direction to the newly built list.
            sortItems();            

            userAndGroupBaseInfoGuiBindingSource.ResumeBinding();
            if (VisibleUserListChanged != null)
                VisibleUserListChanged(this);
            // Recounts the header check box for the new set of visible rows.
            UpdateGridSelectionOptions();            
        }

        /// <summary>
        /// Rules that do not depend on the filters. Both the grid and getSelectedUsers apply them,
        /// so hidden selections obey them too. In single-user mode a group is never eligible, and a
        /// PackagesOnly user is eligible only in single-user mode with package creation allowed.
        /// </summary>
        private bool IsEligible(UserAndGroupBaseInfo baseInfo)
        {
            if (baseInfo.PackageWorkflowType == UserPackageWorkflowType.PackagesOnly)
            {
                if (!rbSingleUser.Checked || !allowPackageCreation)
                    return false;
            }

            if (rbSingleUser.Checked && baseInfo.UserOrGroup != UserOrGroup.User)
                return false;

            // For role 1000, the InCountryReviewers built-in group and every user listed in
            // icrUserGuids are excluded.
            if (initializedForRole == 1000)
            {
                if ((baseInfo.UserOrGroup == UserOrGroup.Group && baseInfo.Sid == Sid.BuiltInSids.InCountryReviewers) ||
                    (baseInfo.UserOrGroup == UserOrGroup.User && icrUserGuids.Contains(baseInfo.Sid.Guid)))
                        return false;
            }

            return true;
        }

        /// <summary>
        /// Marks only the given item as selected across the master list, hidden items included.
        /// Passing null therefore clears every selection.
        /// </summary>
        private void SelectOnly(SelectableUserAndGroupBaseInfoGui itemToSelect)
        {
            foreach (var selectableUserInfo in userAndGroupList)
            {
                selectableUserInfo.Selected = selectableUserInfo == itemToSelect;
            }
        }

        /// <summary>
        /// Passes an entry only when a group is chosen and the entry's Sid appears among that
        /// group's members. The member list is fetched from the server only when the chosen group
        /// changes. A non-Sid value, such as before the dropdown has a data source, or the
        /// Sid.Empty entry means no filtering.
        /// </summary>
        private bool IsUserInSelectedGroup(UserAndGroupBaseInfo userBaseInfo)
        {
            object selectedValue = cbUserGroups.SelectedValue;
            if (selectedValue != null && selectedValue is Sid)
            {
                Sid groupSid = (Sid)selectedValue;
                HashSet<Guid> userGuidsOfGroup = new HashSet<Guid>();
                if (groupSid != Sid.Empty)
                {
                    
                    if (groupSid != selectedGroupSid)
                    {
                        usersInSelectedGroup = userManager.ListUsersOfGroup(groupSid);
                        selectedGroupSid = groupSid;
                    }
                    if (!usersInSelectedGroup.Any(userInGroup => userInGroup.Sid == userBaseInfo.Sid))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Recomputes which controls can be used from the current mode, the role check box, the
        /// common assignment and the forbidden types, then refreshes the header check box.
        /// </summary>
        private void updateControlEnabledStates()
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
            
            cbUseWeigtedWordCount.Enabled = rbDistribute.Checked;

            dtpBiddingDeadline.Enabled = rbBidding.Checked;
            // The status links need a single document whose common assignment matches the chosen
            // mode.
            llBiddingStatus.Enabled = rbBidding.Checked && oldDocumentAssignment != null
                && oldDocumentAssignment is BiddingDocumentAssignmentDetailsInfo && !documentGuid.Equals(Guid.Empty);
            llChaotsourcingUsers.Enabled = rbChaotsourcing.Checked && oldDocumentAssignment != null
                && oldDocumentAssignment is ChaotsourcingDocumentAssignmentDetailsInfo && !documentGuid.Equals(Guid.Empty);

            // The three group boxes and the deadline picker all follow the role check box.
            gbSubvendorMode.Enabled = gbAssignmentMode.Enabled = gbUsersAndGroups.Enabled = dtpDeadline.Enabled = cbAssingThisRole.Checked;
            assignSubVendorGroupControl.Enabled = cbAssingThisRole.Checked && rbAssignSubVendor.Checked;
            // A taken FirstAccept document locks the user list. The Reset link and the response
            // deadline are disabled, and the selection is forced back to exactly the original
            // bidding users across the master list, undoing any clicks made in between.
            if (rbBidding.Checked && oldDocumentAssignment != null && oldDocumentAssignment is BiddingDocumentAssignmentDetailsInfo &&
                (oldDocumentAssignment as BiddingDocumentAssignmentDetailsInfo).BiddingStatus == BiddingStatus.DocTaken)
            {
                llResetSelection.Enabled = false;
                dtpBiddingDeadline.Enabled = false;
                blockChangeBiddingUsers = true;
                BiddingDocumentAssignmentDetailsInfo tempBidding = oldDocumentAssignment as BiddingDocumentAssignmentDetailsInfo;
                foreach (SelectableUserAndGroupBaseInfoGui baseInfoGui in userAndGroupList)
                {
                    baseInfoGui.Selected = tempBidding.BiddingUsers.Any(bu => bu.UserGuid.Equals(baseInfoGui.GetBaseInfo().Sid.Guid));
                }
            }
            else
            {                
                llResetSelection.Enabled = true;
                blockChangeBiddingUsers = false;
            }

            // FirstAccept and GroupSourcing are also disabled while calculated deadlines are on;
            // ValidateSettings rejects the same combination.
            rbSingleUser.Enabled = !disabledAssignmentTypes.Contains(AssignmentType.SingleUser);
            rbAssignSubVendor.Enabled = !disabledAssignmentTypes.Contains(AssignmentType.Subvendor);
            rbBidding.Enabled = !disabledAssignmentTypes.Contains(AssignmentType.Bidding) && !cbUseCalculatedDeadlines.Checked;
            rbChaotsourcing.Enabled = !disabledAssignmentTypes.Contains(AssignmentType.Chaotsourcing) && !cbUseCalculatedDeadlines.Checked;

            UpdateGridSelectionOptions();
        }

        /// <summary>
        /// The header check box and "Select all" are usable only in multi-user modes while the role
        /// check box is checked.
        /// </summary>
        private void UpdateGridSelectionOptions()
        {
            DatagridViewCheckBoxHeaderCell headerCell = userAndGroupBaseInfoDataGridView.Columns[MembershipColumnIdx].HeaderCell as DatagridViewCheckBoxHeaderCell;
            headerCell.Enabled = !rbSingleUser.Checked && cbAssingThisRole.Checked;
            llSelectAll.Enabled = headerCell.Enabled;
            UpdateSelectAllCheckState();
        }

        private void cbAssingThisRole_CheckedChanged(object sender, EventArgs e)
        {
            updateControlEnabledStates();
            FireVirtualAssignmentChange();
        }

        /// <summary>
        /// The mode radios share gbAssignmentMode, so a switch raises CheckedChanged on both the
        /// old and the new radio. Entering single-user mode clears every selection and rebuilds the
        /// list, which drops groups. Leaving it only refreshes the header, because the newly
        /// checked radio's handler does the rebuild.
        /// </summary>
        private void rbSingleUser_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSingleUser.Checked)
            {
                SelectOnly(null);
                updateUserAndGroupList();
            }
            else
            {
                UpdateGridSelectionOptions();
            }
        }

        /// <summary>
        /// Rebuilds for distribute mode, where groups and multiple users become eligible again,
        /// then updates enabled states and notifies listeners.
        /// </summary>
        private void rbDistribute_CheckedChanged(object sender, EventArgs e)
        {
            if (rbDistribute.Checked)
                updateUserAndGroupList();
            updateControlEnabledStates();
            FireVirtualAssignmentChange();
        }

        /// <summary>
        /// Rebuilds the list when FirstAccept is chosen, unless a taken document is among several,
        /// in which case the choice is reverted with a warning.
        /// </summary>
        private void rbBidding_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBidding.Checked)
            {
                if (selectionContainsTakenDocument)
                {
                    // Setting Checked to false re-enters this handler with the radio unchecked,
                    // which updates the states and raises the change event. The previous mode
                    // radio was already unchecked by the group box, so no mode stays checked and
                    // ValidateSettings will ask for one.
                    rbBidding.Checked = false;
                    string caption = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.SetBiddingAsAssignmentTypeWhenDocumentAlreadyTaken.Caption");
                    string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.SetBiddingAsAssignmentTypeWhenDocumentAlreadyTaken.Text");
                    MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                updateUserAndGroupList();
            }
            updateControlEnabledStates();
            FireVirtualAssignmentChange();
        }

        /// <summary>
        /// Rebuilds the list for GroupSourcing, then updates enabled states and notifies listeners.
        /// </summary>
        private void rbChaotsourcing_CheckedChanged(object sender, EventArgs e)
        {
            if (rbChaotsourcing.Checked)
                updateUserAndGroupList();
            updateControlEnabledStates();
            FireVirtualAssignmentChange();
        }

        /// <summary>
        /// Refreshes enabled states and notifies listeners without rebuilding the list.
        /// </summary>
        private void rbDividing_CheckedChanged(object sender, EventArgs e)
        {
            updateControlEnabledStates();
            FireVirtualAssignmentChange();
        }

        /// <summary>
        /// Typing keeps cbFilterByText in step with whether there is text. When that box flips, its
        /// own handler rebuilds the list too, so that keystroke rebuilds twice.
        /// </summary>
        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            cbFilterByText.Checked = tbFilter.Text.Length > 0;
            updateUserAndGroupList();
        }

        /// <summary>
        /// Moves the selected rows to the top and keeps the relative order within both parts.
        /// Example: rows A (selected), B, C (selected) become A, C, B.
        /// </summary>
        private void llSort_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            userAndGroupBaseInfoGuiBindingSource.SuspendBinding();
            SortableBindingList<RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui> newOrder = new SortableBindingList<RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui>();
            int selectedItem = 0;
            foreach (DataGridViewRow row in userAndGroupBaseInfoDataGridView.Rows)
            {
                RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui item = 
                    row.DataBoundItem as RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui;
                if (item.Selected)
                {
                    newOrder.Insert(selectedItem, item);
                    selectedItem++;
                }
                else
                {
                    newOrder.Add(item);
                }
            }
            // filteredList is replaced as well, so later reads see the new order. The next rebuild
            // applies the column sort again.
            userAndGroupBaseInfoGuiBindingSource.DataSource = filteredList = newOrder;

            userAndGroupBaseInfoGuiBindingSource.ResumeBinding();
        }

        /// <summary>
        /// The link clears every selection, including items hidden by the filters.
        /// </summary>
        private void llResetSelection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ClearSelection(true);
        }

        /// <summary>
        /// Asks for confirmation first, and a cancel changes nothing. With includeHidden, all items
        /// in the master list are cleared; otherwise only the rows shown in the grid are.
        /// </summary>
        private void ClearSelection(bool includeHidden)
        {
            string caption = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.ResetSelection.Caption");
            string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.ResetSelection.Text");
            DialogResult confirm = MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (confirm == DialogResult.OK)
            {
                if (includeHidden)
                {
                    SelectOnly(null);
                }
                else
                {
                    foreach (DataGridViewRow row in userAndGroupBaseInfoDataGridView.Rows)
                    {
                        RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui item = row.DataBoundItem as RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui;
                        item.Selected = false;
                    }
                }
                userAndGroupBaseInfoGuiBindingSource.ResetBindings(false);
                UpdateSelectAllCheckState();
            }
        }

        private void llSelectAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Selects only the rows shown in the grid and leaves hidden items as they are. For
        /// example, with a text filter showing 3 of 10 items, only those 3 become selected.
        /// </summary>
        private void SelectAll()
        {
            foreach (DataGridViewRow row in userAndGroupBaseInfoDataGridView.Rows)
            {
                RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui item = row.DataBoundItem as RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui;
                item.Selected = true;
            }
            userAndGroupBaseInfoGuiBindingSource.ResetBindings(false);
            UpdateSelectAllCheckState();
        }

        /// <summary>
        /// This link is enabled only for a single document whose common assignment is FirstAccept,
        /// and the cast relies on that. A null answer from the server shows an information box
        /// instead of the dialog.
        /// </summary>
        private void llBiddingStatus_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            BiddingInfo status = serverProjectManager.GetBiddingInformations(((BiddingDocumentAssignmentDetailsInfo)oldDocumentAssignment).BiddingGuid);
            if (status != null)
            {
                using (BiddingStatusForm dialog = new BiddingStatusForm(status))
                {
                    dialog.ShowDialog(this.ParentForm);
                }
            }
            else
            {
                MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("BiddingStatusForm.NoBiddingInfomations.Text"), 
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        /// <summary>
        /// Queries the GroupSourcing details for the single document and this role. A null answer
        /// shows an information box.
        /// </summary>
        private void llChaotsourcingUsers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ChaotsourcingInfo status = serverProjectManager.GetChaotsourcingInformations(serverProjectGuid, documentGuid, oldDocumentAssignment.RoleId);
            if (status != null)
            {
                using (ChaotsourcingStatusForm dialog = new ChaotsourcingStatusForm(status))
                {
                    dialog.ShowDialog(this.ParentForm);
                }
            }
            else
            {
                MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("ChaotsourcingStatusForm.NoChaotsourcingInfomations.Text"), 
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Returns the name only for enabled users in the full collection given to Init. Groups,
        /// disabled users and unknown Guids give null, and callers then skip that Guid.
        /// </summary>
        private String getUserName(Guid userGuid)
        {
            foreach (UserAndGroupBaseInfo baseInfo in allUsersAndGroups)
            {
                if (baseInfo.UserOrGroup == UserOrGroup.User && !baseInfo.Disabled)
                {
                    if (baseInfo.Sid.Guid.Equals(userGuid))
                        return baseInfo.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Clicks on data rows change the Selected flags here; header clicks are left to the header
        /// handlers.
        /// </summary>
        private void userAndGroupBaseInfoDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
                return;
            if (blockChangeBiddingUsers)
            {
                string caption = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.ModifyBiddingUserList.Caption");
                string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.ModifyBiddingUserList.Text");
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                if (rbSingleUser.Checked)
                {
                    SelectableUserAndGroupBaseInfoGui itemToSelect = userAndGroupBaseInfoDataGridView.Rows[e.RowIndex].DataBoundItem as SelectableUserAndGroupBaseInfoGui;
                    // Works out, before any change, which rows will flip: a row is affected when
                    // its Selected flag differs from whether it is the clicked row. Example: row 2
                    // selected, click on row 5 gives rows 2 and 5; clicking row 2 again gives
                    // none, so it stays selected.
                    var affectedRows = userAndGroupBaseInfoDataGridView.Rows.OfType<DataGridViewRow>().Where(row => (row.DataBoundItem as SelectableUserAndGroupBaseInfoGui).Selected != (row.Index == e.RowIndex)).Select(row => row.Index).ToList();                    
                    SelectOnly(itemToSelect);
                    foreach (int rowIndex in affectedRows)
                    {
                        // Only the flipped rows are refreshed, not the whole list.
                        userAndGroupBaseInfoGuiBindingSource.ResetItem(rowIndex);
                    }
                }
                else
                {
                    SelectableUserAndGroupBaseInfoGui itemToSetSelected = userAndGroupBaseInfoDataGridView.Rows[e.RowIndex].DataBoundItem as SelectableUserAndGroupBaseInfoGui;
                    // Multi-user modes toggle the clicked row only.
                    itemToSetSelected.Selected = !itemToSetSelected.Selected;
                    userAndGroupBaseInfoGuiBindingSource.ResetItem(e.RowIndex);
                }                
                FireVirtualAssignmentChange();
            }
        }

        /// <summary>
        /// Resolves the selection into distinct users. Selected eligible users are taken directly,
        /// and selected groups are expanded into their members with one server call. Only names
        /// found by getUserName are kept. With showWarnings, PackagesOnly members that could not be
        /// assigned through groups are reported.
        /// </summary>
        private List<UserHeaderInfo> getSelectedUsers(bool showWarnings = false)
        {
            List<UserHeaderInfo> userInfos = new List<UserHeaderInfo>();

            List<Guid> usersFound = new List<Guid>();
            List<Sid> groupSids = new List<Sid>();
            List<string> groupOnlyUsers = new List<string>();

            foreach (SelectableUserAndGroupBaseInfoGui selBaseInfo in userAndGroupList)
            {
                UserAndGroupBaseInfo baseInfo = selBaseInfo.GetBaseInfo();

                // Reads the master list, so selected rows hidden by the text, language or group
                // filters count too. IsEligible is applied again because the mode may have changed
                // since the selection was made.
                if (!selBaseInfo.Selected || !IsEligible(baseInfo))
                    continue;

                if (baseInfo.UserOrGroup == UserOrGroup.User)
                {
                    if (!usersFound.Contains(baseInfo.Sid.Guid))
                    {
                        string uName = getUserName(baseInfo.Sid.Guid);

                        if (uName != null)
                        {
                            userInfos.Add(new UserHeaderInfo() { UserGuid = baseInfo.Sid.Guid, UserName = uName});
                            usersFound.Add(baseInfo.Sid.Guid);
                        }
                    }
                }
                else
                {
                    groupSids.Add(baseInfo.Sid);
                }
            }
            // Members of all selected groups are fetched in one call.
            UserInfoCollection groupMembers = userManager.ListUsersOfGroup(groupSids.ToArray());

            foreach (UserInfo ui in groupMembers)
            {
                if (!usersFound.Contains(ui.Sid.Guid) && 
                    ui.Sid != Sid.BuiltInSids.guest)
                {
                    // In multi-user modes a PackagesOnly member reached through a group is not
                    // assigned; only its name is kept for the warning. Example: in GroupSourcing,
                    // group G with members X and a PackagesOnly member Y yields X and a warning
                    // naming Y.
                    if (!rbSingleUser.Checked && ui.PackageWorkflowType == UserPackageWorkflowType.PackagesOnly)
                    {
                        if (!groupOnlyUsers.Contains(ui.UserName))
                            groupOnlyUsers.Add(ui.UserName);
                    }
                    else
                    {
                        string uName = getUserName(ui.Sid.Guid);
                        if (uName != null)
                        {
                            userInfos.Add(new UserHeaderInfo() { UserGuid = ui.Sid.Guid, UserName = uName});
                            usersFound.Add(ui.Sid.Guid);
                        }
                    }
                }
            }

            // The warning text depends on whether package creation is allowed and on whether the
            // mode is FirstAccept or another multi-user mode. The names are listed one per line.
            if (groupOnlyUsers.Count > 0 & showWarnings)
            {
                if (allowPackageCreation)
                {
                    string caption = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.PackagesOnlyUsersInMulitUserAssignment.Caption");
                    string message = rbBidding.Checked
                        ? String.Format(RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.FirstAccept.PackagesOnlyUsers.Text"), 
                            string.Join("\n", groupOnlyUsers.ToArray()))
                        : String.Format(RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.GroupSourcing.PackagesOnlyUsers.Text"), 
                        string.Join("\n", groupOnlyUsers.ToArray()));

                    MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    string caption = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.PackagesOnlyUsersIfPackageCreationNotAllowed.Caption");
                    string message = rbBidding.Checked
                        ? String.Format(RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.FirstAccept.PackagesOnlyUsersIfPackageCreationNotAllowed.Text"), 
                            string.Join("\n", groupOnlyUsers.ToArray()))
                        : String.Format(RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.GroupSourcing.PackagesOnlyUsersIfPackageCreationNotAllowed.Text"), 
                        string.Join("\n", groupOnlyUsers.ToArray()));

                    MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return userInfos;
        }

        /// <summary>
        /// Sorts only columns whose SortMode is Programmatic, which the designer sets for Name,
        /// Full name and Languages. Clicking the current sort column flips its direction, and any
        /// other column starts ascending. Example: sorted by Name ascending, a click on Name gives
        /// descending, then a click on Languages gives ascending by index 4.
        /// </summary>
        private void userAndGroupBaseInfoDataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (userAndGroupBaseInfoDataGridView.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.Programmatic)
                return;

            sortOrder = (e.ColumnIndex == sortColumnIndex) ?
                ((sortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending) : SortOrder.Ascending;
            sortColumnIndex = e.ColumnIndex;

            sortItems();
        }

        /// <summary>
        /// Reorders the bound list by the DataPropertyName of the sort column. The highlighted grid
        /// rows, which are separate from the Selected flags, are remembered by Guid and restored
        /// after the reorder.
        /// </summary>
        private void sortItems()
        {
            if (userAndGroupBaseInfoGuiBindingSource.DataSource != null)
            {
                List<Guid> selectedUserAndGroupGuids = new List<Guid>();
                foreach (DataGridViewRow selected in userAndGroupBaseInfoDataGridView.SelectedRows)
                    selectedUserAndGroupGuids.Add((selected.DataBoundItem as UserAndGroupBaseInfoGui).GetBaseInfo().Sid.Guid);

                (userAndGroupBaseInfoGuiBindingSource.DataSource as SortableBindingList
                    <RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui>).CustomSort
                            (new SelectableUserAndGroupBaseInfoGuiComparer
                                <RentaZo.Controls.Security.SelectableUserAndGroupBaseInfoGui>
                                (userAndGroupBaseInfoDataGridView.Columns[sortColumnIndex].DataPropertyName, sortOrder));

                // Only the sort column shows a sort glyph; every other column's glyph is cleared.
                foreach (DataGridViewColumn col in userAndGroupBaseInfoDataGridView.Columns)
                {
                    if (col.Index == sortColumnIndex)
                        col.HeaderCell.SortGlyphDirection = sortOrder;
                    else
                        col.HeaderCell.SortGlyphDirection = SortOrder.None;
                }

                foreach (DataGridViewRow row in userAndGroupBaseInfoDataGridView.Rows)
                {
                    bool itemSelected = selectedUserAndGroupGuids.Contains((row.DataBoundItem as UserAndGroupBaseInfoGui).GetBaseInfo().Sid.Guid);
                    if (!row.Selected)
                    {
                        if (itemSelected)
                            row.Selected = true;
                    }
                    else
                    {
                        if (!itemSelected)
                            row.Selected = false;
                    }

                }
            }
        }

        /// <summary>
        /// Reports the first of the single-user, FirstAccept and GroupSourcing radios that is
        /// checked. If none of these three is checked, it throws.
        /// </summary>
        public AssignmentType AssignmentType
        {
            get
            {
                if (rbSingleUser.Checked)
                    return AssignmentType.SingleUser;
                if (rbBidding.Checked)
                    return AssignmentType.Bidding;
                if (rbChaotsourcing.Checked)
                    return AssignmentType.Chaotsourcing;
                throw new ApplicationException("Unexpected case");
            }
        }

        /// <summary>
        /// Tooltips come from the resource manager; the last one uses the AssignMultiUserForm key
        /// prefix.
        /// </summary>
        private void setTooltips()
        {
            string prefix = "AssignMultiUserControl.Tooltips.";
            toolTip.SetToolTip(rbSingleUser, RentaZoResourceManager.Instance.GetString(prefix + "SingleUser"));
            toolTip.SetToolTip(rbDistribute, RentaZoResourceManager.Instance.GetString(prefix + "DistributeDocuments"));
            toolTip.SetToolTip(rbBidding, RentaZoResourceManager.Instance.GetString(prefix + "FirstAccept"));
            toolTip.SetToolTip(rbChaotsourcing, RentaZoResourceManager.Instance.GetString(prefix + "GroupSourcing"));
            toolTip.SetToolTip(rbProjectUsers, RentaZoResourceManager.Instance.GetString(prefix + "ProjectUsers"));
            toolTip.SetToolTip(rbAllUsersFrom, RentaZoResourceManager.Instance.GetString(prefix + "AllUsersFrom"));
            toolTip.SetToolTip(cbRentazoServer, RentaZoResourceManager.Instance.GetString(prefix + "RentazoServer"));
            toolTip.SetToolTip(cbFilterByLanguage, RentaZoResourceManager.Instance.GetString(prefix + "FilterByLanguage"));
            toolTip.SetToolTip(cbFilterByText, RentaZoResourceManager.Instance.GetString(prefix + "FilterByText"));

            prefix = "AssignMultiUserForm.Tooltips.";
            toolTip.SetToolTip(cbUseCalculatedDeadlines, RentaZoResourceManager.Instance.GetString(prefix + "UseDeadlineCalculation"));
        }

        /// <summary>
        /// use it to communicate change on deadlines
        /// </summary>
        public void UpdateControlsByDeadlineMode(bool fixDeadline)
        {
            // fixDeadline true turns calculated deadlines off, enables the picker, and enables
            // FirstAccept and GroupSourcing unless they are forbidden. Changing the check box also
            // raises DeadlineModeChanged back to the host.
            cbUseCalculatedDeadlines.Checked = !fixDeadline;
            dtpDeadline.Enabled = fixDeadline;
            rbBidding.Enabled = !disabledAssignmentTypes.Contains(AssignmentType.Bidding) & fixDeadline;
            rbChaotsourcing.Enabled = !disabledAssignmentTypes.Contains(AssignmentType.Chaotsourcing) & fixDeadline;
        }
        
        /// <summary>
        /// True when the subvendor radio is checked. AssignmentData then delegates to the subvendor
        /// control.
        /// </summary>
        public bool AssignToSubvendor
        {
            get
            {
                return rbAssignSubVendor.Checked;
            }
        }

        /// <summary>
        /// Builds what the host applies. The result is null when the role is not to be changed, and
        /// otherwise depends on the mode: local modes use the resolved users with UTC deadlines,
        /// and subvendor mode returns the subvendor control's data.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AssignmentUISettings AssignmentData
        {
            get
            {
                if (!cbAssingThisRole.Checked)
                    return null;

                if (rbAssignLocal.Checked)
                {
                    List<UserHeaderInfo> userInfos = getSelectedUsers(false);
                    if (rbSingleUser.Checked)
                    {
                        // Single-user mode needs exactly one resolved user. A selected group is
                        // not eligible in this mode, so selecting only a group yields zero users
                        // and the result is Unassigned.
                        if (userInfos.Count == 1)
                        {
                            AssignmentUISettings result = new AssignmentUISettings();
                            result.AssignmentType = AssignmentUISettings.AssignmentTypes.Single;
                            result.Users = new UserHeaderInfo[] { userInfos[0] };
                            result.Deadline = dtpDeadline.Value.ToUniversalTime();
                            return result;
                        }
                        else
                            return AssignmentUISettings.Unassigned;
                    }
                    else if (rbBidding.Checked)
                    {
                        return new AssignmentUISettings()
                        {
                            AssignmentType = AssignmentUISettings.AssignmentTypes.FirstAccept,
                            Users = userInfos.ToArray(),
                            BiddingDeadline = dtpBiddingDeadline.Value.ToUniversalTime(),
                            Deadline = dtpDeadline.Value.ToUniversalTime()
                        };
                    }
                    else if (rbChaotsourcing.Checked)
                    {
                        return new AssignmentUISettings()
                        {
                            AssignmentType = AssignmentUISettings.AssignmentTypes.GroupSourcing,
                            Users = userInfos.ToArray(),
                            Deadline = dtpDeadline.Value.ToUniversalTime()
                        };
                    }
                    else if (rbDistribute.Checked)
                    {
                        return new AssignmentUISettings()
                        {
                            AssignmentType = AssignmentUISettings.AssignmentTypes.Distribute,
                            Users = userInfos.ToArray(),
                            Deadline = dtpDeadline.Value.ToUniversalTime(),
                            DistributeUseWeightedCounts = cbUseWeigtedWordCount.Checked
                        };
                    }
                    else
                    {
                        throw new ApplicationException("Unexpected case");
                    }
                }
                else // subvendor
                {
                    return assignSubVendorGroupControl.AssignmentData;
                }
            }
        }

        /// <summary>
        /// Checks the local settings in a fixed order and returns false at the first problem,
        /// showing a message only when showWarnings is set. A subvendor assignment or an unchanged
        /// role passes without checks.
        /// </summary>
        public bool ValidateSettings(bool showWarnings)
        {
            // Users are resolved before the role check, so with showWarnings the PackagesOnly
            // warnings can appear even when the role is not being changed.
            List<UserHeaderInfo> userInfos = getSelectedUsers(showWarnings);
            int totalCount = userInfos.Count;
            int icrCount = userInfos.Count(user => icrUserGuids.Contains(user.UserGuid));

            if (cbAssingThisRole.Checked && rbAssignLocal.Checked)
            {
                // Mixed or fixed subvendor deadlines, shown by this label in Init, block any local
                // assignment.
                if (lblFixedSVDeadlines.Visible)
                {
                    if (showWarnings)
                    {
                        string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.FixedSVDeadline.Text");
                        MessageBox.Show(this.ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return false;
                }
                // No mode is checked after Init found mixed types, or after a refused switch to
                // FirstAccept.
                if (!rbSingleUser.Checked && !rbBidding.Checked && !rbChaotsourcing.Checked && !rbDistribute.Checked)
                {
                    if (showWarnings)
                    {
                        string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.SelectAssignmentMode.Text");
                        MessageBox.Show(this.ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return false;
                }
                if (cbUseCalculatedDeadlines.Checked)
                {
                    if (rbBidding.Checked || rbChaotsourcing.Checked)
                    { 
                        if (showWarnings)
                        {
                            string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.CalculatedDeadlineWithFirstAcceptOrGroupSourcing.Text");
                            MessageBox.Show(ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        return false;
                    }
                }
                // The count is taken after expanding groups, so one selected group with two
                // resolvable members passes.
                if (rbBidding.Checked && totalCount < 2)
                {
                    if (showWarnings)
                    {
                        string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.SelectBiddingUsers.Text");
                        MessageBox.Show(this.ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return false;
                }
                if (rbChaotsourcing.Checked && totalCount < 2)
                {
                    if (showWarnings)
                    {
                        string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.SelectChaotsourcingUsers.Text");
                        MessageBox.Show(this.ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return false;
                }
                // In multi-user modes the users counted in icrUserGuids must be none or all of the
                // resolved users. Example: 3 users with 1 counted gives 1, which is neither 0 nor
                // 3, so the settings are rejected.
                if ((rbDistribute.Checked || rbChaotsourcing.Checked || rbBidding.Checked) && (icrCount != 0 && icrCount != userInfos.Count))
                {
                    if (showWarnings)
                    {
                        string message = RentaZoResourceManager.Instance.GetString("AssignMultiUserForm.IcrMixedWithRegularUsers.Message");
                        string caption = RentaZoResourceManager.Instance.GetString("AssignMultiUserForm.IcrMixedWithRegularUsers.Caption");
                        MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each scope and filter control simply rebuilds the visible list from the master list.
        /// </summary>
        private void rbProjectUsers_CheckedChanged(object sender, EventArgs e)
        {
            updateUserAndGroupList();
        }

        private void rbAllUsersFrom_CheckedChanged(object sender, EventArgs e)
        {
            updateUserAndGroupList();     
        }

        private void cbRentazoServer_CheckedChanged(object sender, EventArgs e)
        {
            updateUserAndGroupList();     
        }

        private void cbFilterByLanguage_CheckedChanged(object sender, EventArgs e)
        {
            updateUserAndGroupList();
        }

        private void cbFilterByText_CheckedChanged(object sender, EventArgs e)
        {
            updateUserAndGroupList();
        }

        private void CbUserGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateUserAndGroupList();
        }

        private void rbAssignLocal_CheckedChanged(object sender, EventArgs e)
        {
            onAssmtModeChanged();
        }

        private void rbAssignSubvendor_CheckedChanged(object sender, EventArgs e)
        {
            onAssmtModeChanged();
        }

        /// <summary>
        /// Swaps the local mode and user groups for the subvendor control. Both radios call it on a
        /// switch, so it runs twice, and the second run reaches the same state.
        /// </summary>
        void onAssmtModeChanged()
        {
            if (rbAssignSubVendor.Checked)
            {
                gbAssignmentMode.Visible = false;
                gbUsersAndGroups.Visible = false;
                assignSubVendorGroupControl.Visible = true;
            }
            else
            {
                gbAssignmentMode.Visible = true;
                gbUsersAndGroups.Visible = true;
                assignSubVendorGroupControl.Visible = false;
            }
            updateControlEnabledStates();
        }

        /// <summary>
        /// Only notifies the host. The enabling of FirstAccept and GroupSourcing that depends on
        /// this box is recomputed by UpdateControlsByDeadlineMode or the next
        /// updateControlEnabledStates call.
        /// </summary>
        private void cbUseCalculatedDeadlines_CheckedChanged(object sender, EventArgs e)
        {
            if (DeadlineModeChanged != null)
            {
                DeadlineModeChanged(cbUseCalculatedDeadlines.Checked);
            }
        }

        private void lnkCalculationMethod_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (CalculateDeadlinePressed != null)
            {
                CalculateDeadlinePressed(sender, e);
            }
        }

        /// <summary>
        /// Subscribed at the end of Init, so only changes made after initialization notify
        /// listeners.
        /// </summary>
        private void dtpDeadline_ValueChanged(object sender, EventArgs e)
        {
            FireVirtualAssignmentChange();
        }

        private void FireVirtualAssignmentChange()
        {
            if (VirtualAssignmentChanged != null)
                VirtualAssignmentChanged(this);
        }

        /// <summary>
        /// The grid sits inside gbUsersAndGroups, whose Enabled follows the role check box. This
        /// switches the grid between a grayed, non-interactive look and its normal look.
        /// </summary>
        private void DataGridView_EnabledChanged(object sender, EventArgs e)
        {
			var dgv = sender as DataGridView;
			if (dgv.Enabled) {
				SetEnabledLook(dgv);
			}
			else {
				SetDisabledLook(dgv);
			}
        }

        /// <summary>
        /// A rebind creates new rows, so for a disabled grid the per-cell check box state and the
        /// selection have to be applied again.
        /// </summary>
        private void DataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
			var dgv = sender as DataGridView;
			if (!dgv.Enabled) {
				dgv.ClearSelection();
				DisableCheckBoxes(dgv, MembershipColumnIdx);
			}
        }

        /// <summary>
        /// EnableHeadersVisualStyles is turned off so the header colors set here take effect.
        /// </summary>
        private void SetDisabledLook(DataGridView dgv)
        {
            dgv.DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.DefaultCellStyle.ForeColor = SystemColors.GrayText;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = SystemColors.Control;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = SystemColors.GrayText;
            dgv.EnableHeadersVisualStyles = false;
			dgv.CurrentCell = null;  // Locks the gridview in read-only mode

            DisableCheckBoxes(dgv, MembershipColumnIdx);
        }

        private void SetEnabledLook(DataGridView dgv)
        {
            dgv.DefaultCellStyle.BackColor = SystemColors.Window;
            dgv.DefaultCellStyle.ForeColor = SystemColors.ControlText;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = SystemColors.Window;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = SystemColors.ControlText;
            dgv.EnableHeadersVisualStyles = true;

            EnableCheckBoxes(dgv, MembershipColumnIdx);
        }

        /// <summary>
        /// Assumes every cell in the given column is a DataGridViewDisableCheckBoxCell, as the
        /// Selected column creates them, and disables each one.
        /// </summary>
        private void DisableCheckBoxes(DataGridView dgv, int indexOfCheckBoxColumn)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                DataGridViewCell cell = row.Cells[indexOfCheckBoxColumn];
                DataGridViewDisableCheckBoxCell checkBoxCell = cell as DataGridViewDisableCheckBoxCell;
                checkBoxCell.Enabled = false;
            }
        }

        /// <summary>
        /// The counterpart of DisableCheckBoxes: it enables the check box cell of each row again.
        /// </summary>
        private void EnableCheckBoxes(DataGridView dgv, int indexOfCheckBoxColumn)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                DataGridViewCell cell = row.Cells[indexOfCheckBoxColumn];
                DataGridViewDisableCheckBoxCell checkBoxCell = cell as DataGridViewDisableCheckBoxCell;
                checkBoxCell.Enabled = true;
            }
        }
    }
}
