/*
 * Edits the permissions of one or more objects of a single kind in one dialog. Two models are
 * kept: permissionDetailsPerObject holds each object's own list as loaded from the security
 * manager, and displayedPermissions merges them into one entry per Sid for the grid, with
 * PermissionId -1 and ObjectPermissionDetails.DifferentDates marking values that differ between
 * objects. Each Add or Remove runs a fixed cycle: read the grid back into the merged list, push it
 * into the per-object lists, change those lists, re-merge, pad, and redraw the grid. The
 * constructor sets up the objects, the access mode and the security manager, and ShowDialog then
 * loads the data. If the caller lacks the admin right and the project manager role on any object,
 * the whole form is read-only and OK saves nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Common;
using System.ComponentModel;
using System.Reflection;
using RentaZo.Networking.Common.Security;
using RentaZo.Common.Data;
using RentaZo.Activator.Common;
using System.Linq;

using UserOrGroup = RentaZo.Networking.Common.Security.UserOrGroup;
using Sid = RentaZo.Networking.Common.Security.Sid;

namespace RentaZo.Controls.Security
{
    public partial class PermissionForm : Form
	{
        /// <summary>
        /// Merged view shown in the grid, one entry per Sid, rebuilt by
        /// calculateDisplayedPermissionDetails. Its entries are copies, so editing them leaves the
        /// per-object lists untouched until prepareForCommit runs.
        /// </summary>
        private ObjectPermissionDetailsCollection displayedPermissions = new ObjectPermissionDetailsCollection(); 

        private string myUrl;
        private PCREnum pcrEnum;
        /// <summary>
        /// Keyed by object Guid. It is null until ShowDialog loads it, and every helper below that
        /// walks it relies on that load.
        /// </summary>
        private Dictionary<Guid, ObjectPermissionDetailsCollection> permissionDetailsPerObject;
        /// <summary>
        /// Set by either radio button's CheckedChanged handler and never reset. Setting
        /// AvailableOffline raises those events too, so it also becomes true when the caller
        /// changes the state.
        /// </summary>
        private bool offlineSettingChanged = false;
        /// <summary>
        /// True as soon as any one object fails the admin check, even if the others pass.
        /// </summary>
        private bool readonlyMode = false;
        private List<Guid> objectGuids;

        private ISecurityManager securityManager;

		/// <summary>
		/// Reloads the permissions from the server on each call before showing the form modally.
		/// The merge must run before prepareForDisplay because the padding walks
		/// displayedPermissions.
		/// </summary>
		public DialogResult ShowDialog()
		{
            permissionDetailsPerObject = securityManager.ListObjectsPermissionsDetails( objectGuids, pcrEnum );
            calculateDisplayedPermissionDetails();
            prepareForDisplay();

			refreshData();
			return base.ShowDialog();
		}

        /// <summary>
        /// Three states: null when neither radio button is checked, otherwise true for "allow
        /// offline" and false for "online only".
        /// </summary>
        public bool? AvailableOffline
        {
            get
            {
                if ( !rbAllowOffline.Checked && !rbOnline.Checked ) return null;
                return rbAllowOffline.Checked;
            }

            set
            {
                // Null clears both buttons and takes them out of the tab order, so nothing is
                // preselected.
                if ( value == null )
                {
                    rbAllowOffline.Checked = false;
                    rbAllowOffline.TabStop = false;
                    rbOnline.Checked = false;
                    rbOnline.TabStop = false;
                }
                else if ( value.Value )
                    rbAllowOffline.Checked = true;
                else
                    rbOnline.Checked = true;
            }
        }

        public bool OfflineChanged
        {
            get { return offlineSettingChanged; }
        }

        /// <summary>
        /// Builds the list of affected objects from resourceDictionary, whose keys are object Guids
        /// and whose values are display names, and decides the access mode.
        /// </summary>
        public PermissionForm( string url, Dictionary<Guid, string> resourceDictionary, PCREnum pcrEnum, bool showOfflineAccess )
		{
			InitializeComponent();

			// In the designer the constructor stops here, so fields such as objectGuids and
			// securityManager stay null.
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

            myUrl = url;

			// Picks the admin permission for the object kind. An unlisted PCREnum value throws
			// ApplicationException.
			Enum permAdmin;
			switch ( pcrEnum )
			{
				case PCREnum.TranslationMemory: permAdmin = TranslationMemoryPCR.Permissions.ADMIN_ACCESS; break;
				case PCREnum.Termbase: permAdmin = TermbasePCR.Permissions.ADMIN_ACCESS; break;
				case PCREnum.Resource: permAdmin = ResourcePCR.Permissions.ADMIN_ACCESS; break;
                case PCREnum.Corpus: permAdmin = CorpusPCR.Permissions.ADMIN_ACCESS; break;
                case PCREnum.Muse: permAdmin = MusePCR.Permissions.ADMIN_ACCESS; break;
				default: throw new ApplicationException( "Unexpected case." );
			}

            objectGuids = new List<Guid>( resourceDictionary.Count );

            foreach ( KeyValuePair<Guid, string> kvp in resourceDictionary )
            {
                // One object without the global admin right or the ProjectManager role makes the
                // whole form read-only.
                if ( !SecurityHelper.HasGlobalRightOrInRole( url, kvp.Key, permAdmin, Role.ProjectManager ) )
                    readonlyMode = true;

                objectGuids.Add( kvp.Key );
                lvAffectedResources.Items.Add( new ListViewItem( kvp.Value ) );
            }

            // Read-only mode disables Add, Remove and both offline options. The grid columns are
            // locked separately in refreshData.
            if ( readonlyMode )
            {
                llAdd.Enabled = llRemove.Enabled = rbAllowOffline.Enabled = rbOnline.Enabled = false;
            }

			this.pcrEnum = pcrEnum;
            securityManager = new LocalizedSecurityManagerWrapper( RemotingObjectFactory.GetSecurityManager( myUrl ) );
            
            // Hides the offline group and lets the grid take its space. With the designer layout
            // the grid Top is 64 and the group Top is 4, so the offset is 60: the grid moves up to
            // 4 and its height grows from 236 to 296.
            if ( !showOfflineAccess )
            {
                gbOffline.Visible = false;
                int offset = objectPermissionDetailsDataGridView.Top - gbOffline.Top;
                objectPermissionDetailsDataGridView.Top = gbOffline.Top;
                objectPermissionDetailsDataGridView.Height += offset;
            }
		}

        /// <summary>
        /// Linear scan. Static Equals tolerates a null on either side.
        /// </summary>
        private bool containsSid( ObjectPermissionDetailsCollection collection, Sid sid )
        {
            foreach ( ObjectPermissionDetails permissionDetails in collection )
            {
                if ( Equals( permissionDetails.Sid, sid ) )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the merged list from all per-object lists. For each Sid, the first occurrence
        /// is copied and later ones are compared with that copy. Example: Sid A has permission 2 on
        /// object 1 and 3 on object 2, so the copy gets PermissionId -1 and the object 2 entry is
        /// flagged HasDifferentPermissionValues. A Sid missing from some objects is not detected
        /// here; prepareForDisplay handles that case.
        /// </summary>
        private void calculateDisplayedPermissionDetails()
        {
            displayedPermissions.Clear();
            foreach ( ObjectPermissionDetailsCollection detailsCollection in permissionDetailsPerObject.Values )
            {
                foreach ( ObjectPermissionDetails permissionDetails in detailsCollection )
                {
                    bool found = false;
                    foreach ( ObjectPermissionDetails displayedPermissionDetails in displayedPermissions )
                    {
                        if ( Equals( displayedPermissionDetails.Sid, permissionDetails.Sid ) )
                        {
                            found = true;
                            // Once the merged value is -1, every later real value also differs, so
                            // the entry stays at -1.
                            if ( displayedPermissionDetails.PermissionId != permissionDetails.PermissionId )
                            {
                                displayedPermissionDetails.HasDifferentPermissionValues = true;
                                displayedPermissionDetails.PermissionId = -1;
                                permissionDetails.HasDifferentPermissionValues = true;
                            }

                            // Any mismatch, including null against a date, turns the merged date
                            // into the DifferentDates marker.
                            if ( displayedPermissionDetails.ExpirationDate != permissionDetails.ExpirationDate )
                            {
                                displayedPermissionDetails.ExpirationDate = ObjectPermissionDetails.DifferentDates;
                            }
                            break;
                        }
                    }
                    if ( !found )
                    {
                        // A fresh object is created so that edits in the grid do not reach the
                        // stored entry directly.
                        ObjectPermissionDetails newPermissionDetail = new ObjectPermissionDetails( permissionDetails.Id, permissionDetails.Sid, permissionDetails.Name,
                            permissionDetails.Description, permissionDetails.UserOrGroup, permissionDetails.PermissionId, permissionDetails.ExpirationDate, pcrEnum );
                        newPermissionDetail.HasDifferentPermissionValues = permissionDetails.HasDifferentPermissionValues;
                        newPermissionDetail.NewlyAdded = permissionDetails.NewlyAdded;
                        displayedPermissions.Add( newPermissionDetail );
                    }
                }
            }            
            displayedPermissions.Refresh();
        }
      
        /// <summary>
        /// Applies the selection dialog's result to every object. An existing entry for the Sid is
        /// overwritten with the chosen permission and date; otherwise a new entry with Id 0,
        /// flagged NewlyAdded, is appended. Adding someone already present therefore resets their
        /// values on all objects.
        /// </summary>
        private void addToStoredPermissions(UserAndGroupBaseInfoCollection userAndGroupBases, int permissionId, DateTime? expirationDate)
        {
            foreach ( UserAndGroupBaseInfo userAndGroupBase in userAndGroupBases )
            {
                foreach ( ObjectPermissionDetailsCollection permissionDetailsCollection in permissionDetailsPerObject.Values )
                {
                    bool found = false;
                    foreach ( ObjectPermissionDetails permissionDetails in permissionDetailsCollection )
                    {
                        if ( Equals( userAndGroupBase.Sid, permissionDetails.Sid ) )
                        {
                            permissionDetails.PermissionId = permissionId;
                            permissionDetails.ExpirationDate = expirationDate;
                            found = true;
                            break;
                        }
                    }
                    if ( !found )
                    {
                        ObjectPermissionDetails newPermissionDetails = new ObjectPermissionDetails( 0, userAndGroupBase.Sid, userAndGroupBase.Name,
                            userAndGroupBase.Description, userAndGroupBase.UserOrGroup, permissionId, expirationDate, pcrEnum );
                        newPermissionDetails.NewlyAdded = true;
                        permissionDetailsCollection.Add( newPermissionDetails );
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first entry whose Sid Guid matches, in each object. The break after Remove
        /// stops the foreach before it would continue over the changed collection.
        /// </summary>
        private void removeFromStoredPermissions( Guid[] sids )
        {
            for ( int i = 0; i < sids.Length; ++i )
            {
                foreach ( ObjectPermissionDetailsCollection permissionDetailsCollection in permissionDetailsPerObject.Values )
                {
                    foreach ( ObjectPermissionDetails permissionDetails in permissionDetailsCollection )
                    {
                        if ( permissionDetails.Sid.Guid == sids[i] )
                        {
                            permissionDetailsCollection.Remove( permissionDetails );
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Choices offered for a single value, meaning every permission of this kind except the -1
        /// "different values" entry.
        /// </summary>
        private PermissionWithStringList getPermissionList()
        {
            PermissionWithStringList permissionsWithString = PCRMap.GetPCR( (int)pcrEnum ).PermissionList;
            PermissionWithStringList permissionList = new PermissionWithStringList();
            foreach ( var permissionAccessType in permissionsWithString.GetList() )
            {
                if ( ( (PermissionWithString)permissionAccessType ).PermissionId != -1 )
                    permissionList.Add( (PermissionWithString)permissionAccessType );
            }
            return permissionList;
        }

        /// <summary>
        /// Choices for rows whose value differs between objects. With more than one object it makes
        /// sure a -1 entry labelled "Permissions.DifferentValues" is present; with one object it
        /// removes that entry, because nothing can differ.
        /// </summary>
        private PermissionWithStringList getPermissionListWithDifferentValues()
        {
            PermissionWithStringList permissionList = PCRMap.GetPCR( (int)pcrEnum ).PermissionList;

            bool differentPermission = false;
            if ( objectGuids.Count > 1 )
            {
                foreach ( var permissionAccessType in permissionList.GetList() )
                {
                    if ( ( (PermissionWithString)permissionAccessType ).PermissionId == -1 )
                    {
                        differentPermission = true;
                        break;
                    }
                }
                if ( !differentPermission )
                    permissionList.Add( new PermissionWithString( -1, RentaZoResourceManager.Instance.GetString( "Permissions.DifferentValues" ) ) );
            }
            else
            {
                foreach ( var permissionAccessType in permissionList.GetList() )
                {
                    if ( ( (PermissionWithString)permissionAccessType ).PermissionId == -1 )
                    {
                        permissionList.GetList().Remove( permissionAccessType );
                        break;
                    }
                }
            }
            return permissionList;
        }

        /// <summary>
        /// Copies the grid's current cell values back into the merged list, matched by the Sid Guid
        /// stored in each row's Tag. This must run before any rebuild, or unsaved edits are lost.
        /// </summary>
        private void updateDisplayedPermissions()
        {
            foreach ( DataGridViewRow row in objectPermissionDetailsDataGridView.Rows )
            {
                Guid guid = ( Guid )row.Tag;
                UserOrGroup userOrGroup = ( UserOrGroup )row.Cells["typeColumn"].Value;
                string name = ( string )row.Cells["dataGridViewTextBoxColumn4"].Value;
                string description = ( string )row.Cells["dataGridViewTextBoxColumn5"].Value;
                // The combo cell's value is the PermissionId, because ValueMember is
                // "PermissionId".
                int permissionId = ( int )row.Cells["dataGridViewTextBoxColumn3"].Value;
                string expirationDateString = string.Empty;
                DataGridViewCell cell = row.Cells["dataGridViewTextBoxColumn6"];
                if ( cell.Value != null )
                    expirationDateString = cell.Value.ToString();
                DateTime temp;
                DateTime? expirationDate = null;
                // An empty cell, or text that does not parse as a date, gives a null expiration.
                if ( DateTime.TryParse( expirationDateString, out temp ) )
                    expirationDate = temp;

                foreach ( ObjectPermissionDetails permissionDetails in displayedPermissions )
                {
                    if ( permissionDetails.Sid.Guid == guid )
                    {
                        permissionDetails.UserOrGroup = userOrGroup;
                        permissionDetails.Name = name;
                        permissionDetails.Description = description;
                        permissionDetails.PermissionId = permissionId;
                        permissionDetails.ExpirationDate = expirationDate;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes merged values into every object's matching entry. A merged PermissionId of -1 or
        /// a DifferentDates date leaves each object's own value in place. Padding entries created
        /// by prepareForDisplay that still hold -1 afterwards are dropped, so a Sid that was never
        /// given a value on an object is not stored there.
        /// </summary>
        private void prepareForCommit()
        {
            foreach ( ObjectPermissionDetails displayedPermissionDetails in displayedPermissions )
            {
                foreach ( ObjectPermissionDetailsCollection detailsCollection in permissionDetailsPerObject.Values )
                {
                    foreach ( ObjectPermissionDetails permissionDetails in detailsCollection )
                    {
                        if ( Equals( displayedPermissionDetails.Sid, permissionDetails.Sid ) )
                        {
                            if ( displayedPermissionDetails.PermissionId != -1 )
                                permissionDetails.PermissionId = displayedPermissionDetails.PermissionId;
                            // Null is copied through, which clears the expiration on all objects.
                            if ( displayedPermissionDetails.ExpirationDate == null || !Equals( displayedPermissionDetails.ExpirationDate, ObjectPermissionDetails.DifferentDates ) )
                                permissionDetails.ExpirationDate = displayedPermissionDetails.ExpirationDate;

                            if ( permissionDetails.NewlyAdded && permissionDetails.PermissionId == -1 )
                            {
                                detailsCollection.Remove( permissionDetails );
                                // The break ends the enumeration of the changed collection. A Sid
                                // appears at most once per object, so nothing is skipped.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives every object an entry for every merged Sid. Where an object lacks the Sid, the
        /// merged entry is marked as differing and the object gets a placeholder with permission -1
        /// and no date. Example: A has an expiry on object 1 only, so the grid shows "different
        /// values" for both its permission and its date, and object 2 holds a -1 placeholder.
        /// </summary>
        private void prepareForDisplay()
        {
            foreach ( ObjectPermissionDetails displayedPermissionDetails in displayedPermissions )
            {
                foreach ( ObjectPermissionDetailsCollection detailsCollection in permissionDetailsPerObject.Values )
                {
                    bool found = containsSid( detailsCollection, displayedPermissionDetails.Sid );
                    if ( !found )
                    {
                        DateTime? expirationDate = null;
                        // If the merged entry had no date, it stays null rather than showing the
                        // DifferentDates marker.
                        if ( displayedPermissionDetails.ExpirationDate != null )
                            expirationDate = ObjectPermissionDetails.DifferentDates;

                        displayedPermissionDetails.ExpirationDate = expirationDate;
                        displayedPermissionDetails.HasDifferentPermissionValues = true;
                        displayedPermissionDetails.PermissionId = -1;
                        displayedPermissionDetails.NewlyAdded = true;
                        ObjectPermissionDetails newPermissionDetails = new ObjectPermissionDetails( displayedPermissionDetails.Id, displayedPermissionDetails.Sid, displayedPermissionDetails.Name,
                            displayedPermissionDetails.Description, displayedPermissionDetails.UserOrGroup, -1, null, pcrEnum );
                        newPermissionDetails.HasDifferentPermissionValues = true;
                        newPermissionDetails.NewlyAdded = true;
                        detailsCollection.Add( newPermissionDetails );
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every grid row from the merged list, with layout suspended during the rebuild.
        /// </summary>
        private void refreshData()
		{
            objectPermissionDetailsDataGridView.SuspendLayout();

            PermissionWithStringList permissionsWithString = getPermissionList();
            PermissionWithStringList permissionsWithStringAndDifferentValues = getPermissionListWithDifferentValues();

            objectPermissionDetailsDataGridView.Rows.Clear();

            foreach ( ObjectPermissionDetails permissionDetails in displayedPermissions )
            {
                DataGridViewRow row = new DataGridViewRow();

                DataGridViewImageCell typeCell = new DataGridViewImageCell();
                typeCell.Value = permissionDetails.UserOrGroup;

                DataGridViewTextBoxCell nameCell = new DataGridViewTextBoxCell();
                nameCell.Value = permissionDetails.Name;

                DataGridViewTextBoxCell descriptionCell = new DataGridViewTextBoxCell();
                descriptionCell.Value = permissionDetails.Description;

                DataGridViewCell permissionKindCell;
                if ( !readonlyMode )
                {
                    permissionKindCell = new DataGridViewComboBoxCell();
                    DataGridViewComboBoxCell permissionKindComboCell = ( DataGridViewComboBoxCell )permissionKindCell;
                    // Only rows flagged as differing get the list that contains -1, so a row whose
                    // value is -1 still finds a matching combo item.
                    permissionKindComboCell.DataSource = permissionDetails.HasDifferentPermissionValues 
                        ? permissionsWithStringAndDifferentValues : permissionsWithString;
                    permissionKindComboCell.DisplayMember = "PermissionString";
                    permissionKindComboCell.ValueMember = "PermissionId";
                    permissionKindCell.Value = permissionDetails.PermissionId;
                }
                else
                {
                    permissionKindCell = new DataGridViewTextBoxCell();
                    // Read-only rows show the permission label as plain text, looked up by
                    // indexing the list with the PermissionId.
                    permissionKindCell.Value = permissionsWithStringAndDifferentValues[permissionDetails.PermissionId].PermissionString;
                }

                DataGridViewTextBoxCell expirationDateCell = new DataGridViewTextBoxCell();
                // Dates are stored as short-date strings. CellFormatting later swaps the
                // DifferentDates value for the localized label.
                if ( permissionDetails.ExpirationDate != null )
                    expirationDateCell.Value = permissionDetails.ExpirationDate.Value.ToString( "d" );
                else
                    expirationDateCell.Value = permissionDetails.ExpirationDate;

                // The Sid Guid in Tag is what updateDisplayedPermissions and btnRemove_Click use
                // to identify the row.
                row.Tag = permissionDetails.Sid.Guid;
                row.Cells.Add( typeCell );
                row.Cells.Add( nameCell );
                row.Cells.Add( descriptionCell );
                row.Cells.Add( permissionKindCell );
                row.Cells.Add( expirationDateCell );

                objectPermissionDetailsDataGridView.Rows.Add( row );
            }

            objectPermissionDetailsDataGridView.Columns["dataGridViewTextBoxColumn3"].ReadOnly = readonlyMode;
            objectPermissionDetailsDataGridView.Columns["dataGridViewTextBoxColumn6"].ReadOnly = readonlyMode;
            // Sorts by the first column, which is the user-or-group type column.
            objectPermissionDetailsDataGridView.Sort( objectPermissionDetailsDataGridView.Columns[0], ListSortDirection.Ascending );
            objectPermissionDetailsDataGridView.ResumeLayout();
        }

        /// <summary>
        /// Auto-sizes the name column to its content once, freezes that width by assigning it back
        /// before switching to None, and then unhooks the paint handler so this runs only on the
        /// first painted row.
        /// </summary>
        private void fixNameColumnWidth()
        {
            DataGridViewColumn column = objectPermissionDetailsDataGridView.Columns[1];
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            column.Width = column.Width;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

            objectPermissionDetailsDataGridView.RowPostPaint -= new DataGridViewRowPostPaintEventHandler( objectPermissionDetailsDataGridView_RowPostPaint );
        }

        private void objectPermissionDetailsDataGridView_RowPostPaint( object sender, DataGridViewRowPostPaintEventArgs e )
        {
            fixNameColumnWidth();
        }

        /// <summary>
        /// The expiration cell accepts an empty value, the localized "different values" label, or
        /// any parsable date. Anything else shows a message, and setting Cancel keeps the cell in
        /// edit mode.
        /// </summary>
        private void objectPermissionDetailsDataGridView_CellValidating( object sender, DataGridViewCellValidatingEventArgs e )
        {
            if ( e.ColumnIndex == dataGridViewTextBoxColumn6.Index && e.FormattedValue != null )
            {
                string differentValues = RentaZoResourceManager.Instance.GetString( "Permissions.DifferentValues" );
                string date = e.FormattedValue as string;
                DateTime temp;
                if ( !string.IsNullOrEmpty( date ) && !string.Equals( date, differentValues ) && !DateTime.TryParse( date, out temp ) )
                {
                    MessageBox.Show( this, RentaZoResourceManager.Instance.GetString( "Security.DateFormatNotValid" ), AppDefines.AppName );
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Replaces the UserOrGroup value with the user or group icon, and shows the DifferentDates
        /// marker as the localized label. It handles both the string values written by refreshData
        /// and DateTime values.
        /// </summary>
        private void objectPermissionDetailsDataGridView_CellFormatting( object sender, DataGridViewCellFormattingEventArgs e )
        {
            if ( objectPermissionDetailsDataGridView.Columns[e.ColumnIndex].DataPropertyName == "UserOrGroup" )
            {
                UserOrGroup userOrGroup = ( UserOrGroup )e.Value;
                if ( userOrGroup == UserOrGroup.User )
                    e.Value = SecurityResourceHelper.UserIcon;
                else if ( userOrGroup == UserOrGroup.Group )
                    e.Value = SecurityResourceHelper.GroupIcon;
            }
            else if ( objectPermissionDetailsDataGridView.Columns[e.ColumnIndex].DataPropertyName == "ExpirationDate" && e.Value != null )
            {
                string differentValues = RentaZoResourceManager.Instance.GetString( "Permissions.DifferentValues" );
                string sDate = e.Value as string;
                if ( !string.IsNullOrEmpty( sDate ) )
                {
                    DateTime date;
                    // Any other parsable string is shown as a short date with the time part
                    // dropped.
                    if ( DateTime.TryParse( sDate, out date ) )
                    {
                        if ( DateTime.Equals(date, ObjectPermissionDetails.DifferentDates ) )
                            e.Value = differentValues;
                        else
                            e.Value = date.Date.ToString( "d" );
                    }
                }
                else
                {
                    DateTime? date = e.Value as DateTime?;
                    if ( date.HasValue && object.Equals( date, ObjectPermissionDetails.DifferentDates ) )
                        e.Value = differentValues;
                }
            }
        }

		/// <summary>
		/// Collects the Sid of every row that has at least one selected cell. The array is sized by
		/// the selected cell count, so when several cells in one row are selected, the slots that
		/// are not filled keep their default value.
		/// </summary>
		private void btnRemove_Click(object sender, EventArgs e)
		{
            Guid[] sids = new Guid[objectPermissionDetailsDataGridView.SelectedCells.Count];
            int j = 0;
            foreach ( DataGridViewRow permissionRow in objectPermissionDetailsDataGridView.Rows )
            {
                foreach ( DataGridViewCell cell in objectPermissionDetailsDataGridView.SelectedCells )
                {
                    if ( permissionRow.Cells.Contains( cell ) )
                    {
                        sids[j++] = ( Guid )permissionRow.Tag;
                        break;
                    }
                }
            }
        
            // Grid edits are saved into both models before the removal, so changes made in other
            // rows survive the redraw.
            updateDisplayedPermissions();
            prepareForCommit();
            removeFromStoredPermissions( sids );
            calculateDisplayedPermissionDetails();
            prepareForDisplay();
            refreshData();
		}

		/// <summary>
		/// Opens the user and group picker for these objects with the choices that exclude -1. Any
		/// result other than OK leaves everything unchanged.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			using ( UserAndGroupSelectionForm userAndGroupSelectionForm = new UserAndGroupSelectionForm( myUrl, new ListUsersAndGroupsTargetResource( objectGuids, pcrEnum ) ) )
			{
                DialogResult result = userAndGroupSelectionForm.ShowDialog( getPermissionList(), true );
                if ( result != DialogResult.OK )
                    return;

                // Same cycle as Remove: save the grid edits, push them to the stored lists, then
                // add, re-merge, pad and redraw.
                updateDisplayedPermissions();
                prepareForCommit();
                addToStoredPermissions( userAndGroupSelectionForm.SelectedUserAndGroupBases, userAndGroupSelectionForm.PermissionId, userAndGroupSelectionForm.ExpirationDate );

                calculateDisplayedPermissionDetails();
                prepareForDisplay();
                refreshData();
			}
		}

		/// <summary>
		/// In read-only mode OK behaves like Cancel and sends nothing.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
            if ( readonlyMode )
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            updateDisplayedPermissions();

            // The server version is read on the UI thread before the background work starts, and
            // the lambda captures it.
            RentaZoVersion serverVersion = ( (ClientSessionManagerLogic)ClientSessionManager.Instance ).GetServerVersion( myUrl );

            RentaZo.Controls.Async.AsyncHelper.ExecuteAsyncWithDelayedProgressForm( () =>
            {
                // Servers below 7.0.0 get each object's full list in its own call, after
                // prepareForCommit. Newer servers get the object Guids and the merged list,
                // including any -1 or DifferentDates values, in one call.
                if ( serverVersion.IsPointVersionLessThan( new RentaZoVersion( 7, 0, 0 ) ) )
                {
                    prepareForCommit();
                    foreach ( KeyValuePair<Guid, ObjectPermissionDetailsCollection> kvp in permissionDetailsPerObject )
                    {
                        securityManager.UpdateObjectPermissions( kvp.Key, pcrEnum, null, kvp.Value );
                    }
                }
                else
                {
                    securityManager.UpdateObjectsPermissionsWithChanges( objectGuids.ToArray(), pcrEnum, null, this.displayedPermissions );
                }
            }, this );

			DialogResult = DialogResult.OK;
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp( "Permissions.html" );
		}

		/// <summary>
		/// F1 opens help. The form sees the key because KeyPreview is set in the designer.
		/// </summary>
		private void PermissionForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}

		private void rbAllowOffline_CheckedChanged(object sender, EventArgs e)
		{
            offlineSettingChanged = true;
		}

		private void rbOnline_CheckedChanged(object sender, EventArgs e)
		{
			offlineSettingChanged = true;
		}
	}
}
