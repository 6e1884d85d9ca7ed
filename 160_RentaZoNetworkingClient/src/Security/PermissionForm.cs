/*
 * Shows and edits the permissions that users and groups hold on one object, in the permission
 * category given by a PCREnum value. ShowDialog(Guid, PCREnum) stores both values and calls
 * refreshData, which loads the category's allowed permissions for the combo column and the
 * object's current permission details from the remote security manager. Add, Remove and grid edits
 * change only that loaded collection, and OK sends it back to the server in one call. The
 * inherited parameterless ShowDialog skips refreshData, so the grid then has no rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.Localizer;
using RentaZo.Common.Data;
using RentaZo.Networking.Common;
using HelpHelper = RentaZo.Controls.HelpHelper;
using HorizontalLine = RentaZo.Utils.Gui.CommonControls.HorizontalLine;

namespace RentaZo.Networking.Client.Security
{
	public class PermissionForm : System.Windows.Forms.Form
	{
		private ISecurityManager securityManager;
		private Guid objectGuid;
		private PCREnum pcrEnum;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.BindingSource objectPermissionDetailsBindingSource;
		private RentaZo.Controls.DataGridViewEx objectPermissionDetailsDataGridView;
		private ObjectPermissionDetailsCollection permissionDetails;
		private BindingSource permissionBindingSource;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private LinkLabel llRemove;
		private LinkLabel llAdd;
		private Button btnHelp;
		private DataGridViewImageColumn typeColumn;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private DataGridViewComboBoxColumn dataGridViewTextBoxColumn3;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
		private HorizontalLine horizontalLine1;

		public PermissionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// In design mode the constructor returns before localization and the remoting lookup,
			// so the designer can open the form without a server.
			if ( LicenseManager.UsageMode == LicenseUsageMode.Designtime )
				return;

			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			// Every security call of the form goes through this wrapper around the remoting proxy
			// for the SecurityManager object at SAController.ServerAddress.
			securityManager = new LocalizedSecurityManagerWrapper( (ISecurityManager)RemotingClientHelper.Instance.GetObject( typeof( ISecurityManager ), SAController.ServerAddress, "SecurityManager" ) );
		}

		public void ShowDialog( Guid objectGuid, PCREnum pcrEnum )
		{
			this.objectGuid = objectGuid;
			this.pcrEnum = pcrEnum;
			refreshData();
			ShowDialog();
		}

		private void refreshData()
		{
			// The combo column's list is set before the rows, so each row's PermissionId can be
			// shown as its PermissionString from this list.
			permissionBindingSource.DataSource = PCRMap.GetPCR( (int)pcrEnum ).PermissionList;
			permissionDetails = securityManager.ListObjectPermissionsDetails( objectGuid, pcrEnum );
			objectPermissionDetailsBindingSource.DataSource = permissionDetails; 
		}

		private void objectPermissionDetailsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// The image column gets a user or group icon in place of the enum value; any other
			// enum value stays as it is.
			if ( objectPermissionDetailsDataGridView.Columns[e.ColumnIndex].DataPropertyName == "UserOrGroup" )
			{
				UserOrGroup userOrGroup = (UserOrGroup)e.Value;
				if ( userOrGroup == UserOrGroup.User )
					e.Value = SecurityResourceHelper.UserIcon;
				else if ( userOrGroup == UserOrGroup.Group )
					e.Value = SecurityResourceHelper.GroupIcon;
			}
			else if ( objectPermissionDetailsDataGridView.Columns[e.ColumnIndex].DataPropertyName == "ExpirationDate" )
			{
				// A null expiration stays empty; any other value is shown without its time part.
				if ( null != e.Value )
					e.Value = ((DateTime)e.Value).Date;
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			// Rows leave only the local collection; the server keeps them until OK sends the
			// update.
			RentaZo.Controls.DataHelper.RemoveGridSelectedRows( objectPermissionDetailsDataGridView, objectPermissionDetailsBindingSource );
		}

		private void btnAdd_Click( object sender, EventArgs e )
		{
			UserAndGroupSelectionForm form = new UserAndGroupSelectionForm();
			// SA can't be selected, so we put him to the user list to avoid 
			// showing again and again the message box that all users were chosen
			if( DialogResult.OK != form.ShowDialog(PCRMap.GetPCR((int)pcrEnum).PermissionList, true) )
				return;

			// Binding is suspended while the merge changes the collection, and Refresh afterwards
			// updates the grid once.
			objectPermissionDetailsBindingSource.SuspendBinding();
			bool nochange = permissionDetails.MergeUserAndGroupBases( form.SelectedUserAndGroupBases, form.PermissionId, form.ExpirationDate, pcrEnum );
			objectPermissionDetailsBindingSource.ResumeBinding();
			permissionDetails.Refresh();

			// The merge returns true when no item changed, and the user is then told so.
			if ( nochange )
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.NoChangeToExistingItems" ) );
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			validateData();
			// The whole edited collection is sent, including rows that did not change.
			securityManager.UpdateObjectPermissions( objectGuid, pcrEnum, null, permissionDetails );
			this.DialogResult = DialogResult.OK;
		}

		private void validateData()
		{
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.objectPermissionDetailsBindingSource = new System.Windows.Forms.BindingSource( this.components );
			this.permissionBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.llRemove = new System.Windows.Forms.LinkLabel();
			this.llAdd = new System.Windows.Forms.LinkLabel();
			this.objectPermissionDetailsDataGridView = new RentaZo.Controls.DataGridViewEx();
			this.typeColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.btnHelp = new System.Windows.Forms.Button();
			this.horizontalLine1 = new HorizontalLine();
			( (System.ComponentModel.ISupportInitialize)( this.objectPermissionDetailsBindingSource ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.permissionBindingSource ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.objectPermissionDetailsDataGridView ) ).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonCancel.Location = new System.Drawing.Point( 428, 237 );
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size( 76, 24 );
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "&Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonOK.Location = new System.Drawing.Point( 346, 237 );
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size( 76, 24 );
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "&OK";
			this.buttonOK.Click += new System.EventHandler( this.buttonOK_Click );
			// 
			// objectPermissionDetailsBindingSource
			// 
			this.objectPermissionDetailsBindingSource.DataSource = typeof( RentaZo.Networking.Common.Security.ObjectPermissionDetails );
			this.objectPermissionDetailsBindingSource.Sort = "Name";
			// 
			// permissionBindingSource
			// 
			this.permissionBindingSource.DataSource = typeof(RentaZo.Security.PermissionWithString);
			// 
			// llRemove
			// 
			this.llRemove.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.llRemove.Font = new System.Drawing.Font( "Verdana", 8.25F );
			this.llRemove.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llRemove.LinkColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 192 ) ) ) ) );
			this.llRemove.Location = new System.Drawing.Point( 144, 204 );
			this.llRemove.Name = "llRemove";
			this.llRemove.Size = new System.Drawing.Size( 132, 20 );
			this.llRemove.TabIndex = 2;
			this.llRemove.TabStop = true;
			this.llRemove.Text = "• Remove";
			this.llRemove.Click += new System.EventHandler( this.btnRemove_Click );
			// 
			// llAdd
			// 
			this.llAdd.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.llAdd.Font = new System.Drawing.Font( "Verdana", 8.25F );
			this.llAdd.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llAdd.LinkColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 192 ) ) ) ) );
			this.llAdd.Location = new System.Drawing.Point( 8, 204 );
			this.llAdd.Name = "llAdd";
			this.llAdd.Size = new System.Drawing.Size( 132, 20 );
			this.llAdd.TabIndex = 1;
			this.llAdd.TabStop = true;
			this.llAdd.Text = "• Add";
			this.llAdd.Click += new System.EventHandler( this.btnAdd_Click );
			// 
			// objectPermissionDetailsDataGridView
			// 
			this.objectPermissionDetailsDataGridView.AllowUserToAddRows = false;
			this.objectPermissionDetailsDataGridView.AllowUserToDeleteRows = false;
			this.objectPermissionDetailsDataGridView.AllowUserToResizeRows = false;
			this.objectPermissionDetailsDataGridView.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.objectPermissionDetailsDataGridView.AutoGenerateColumns = false;
			this.objectPermissionDetailsDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.objectPermissionDetailsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.objectPermissionDetailsDataGridView.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.typeColumn,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn6} );
			this.objectPermissionDetailsDataGridView.DataSource = this.objectPermissionDetailsBindingSource;
			this.objectPermissionDetailsDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.objectPermissionDetailsDataGridView.GridColor = System.Drawing.Color.Lavender;
			this.objectPermissionDetailsDataGridView.Location = new System.Drawing.Point( 8, 8 );
			this.objectPermissionDetailsDataGridView.Name = "objectPermissionDetailsDataGridView";
			this.objectPermissionDetailsDataGridView.RowHeadersVisible = false;
			this.objectPermissionDetailsDataGridView.RowHeadersWidth = 20;
			this.objectPermissionDetailsDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.objectPermissionDetailsDataGridView.Size = new System.Drawing.Size( 576, 192 );
			this.objectPermissionDetailsDataGridView.StandardTab = true;
			this.objectPermissionDetailsDataGridView.TabIndex = 0;
			this.objectPermissionDetailsDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler( this.objectPermissionDetailsDataGridView_CellFormatting );
			this.objectPermissionDetailsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler( this.objectPermissionDetailsDataGridView_DataError );
			// 
			// typeColumn
			// 
			this.typeColumn.DataPropertyName = "UserOrGroup";
			this.typeColumn.HeaderText = "";
			this.typeColumn.Name = "typeColumn";
			this.typeColumn.ReadOnly = true;
			this.typeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.typeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.typeColumn.Width = 18;
			// 
			// dataGridViewTextBoxColumn4
			// 
			this.dataGridViewTextBoxColumn4.DataPropertyName = "Name";
			this.dataGridViewTextBoxColumn4.HeaderText = "Name";
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			this.dataGridViewTextBoxColumn4.ReadOnly = true;
			this.dataGridViewTextBoxColumn4.Width = 110;
			// 
			// dataGridViewTextBoxColumn5
			// 
			this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn5.DataPropertyName = "Description";
			this.dataGridViewTextBoxColumn5.HeaderText = "Description";
			this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
			this.dataGridViewTextBoxColumn5.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.DataPropertyName = "PermissionId";
			this.dataGridViewTextBoxColumn3.DataSource = this.permissionBindingSource;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.Azure;
			this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewTextBoxColumn3.DisplayMember = "PermissionString";
			this.dataGridViewTextBoxColumn3.HeaderText = "Permission";
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.dataGridViewTextBoxColumn3.ValueMember = "PermissionId";
			this.dataGridViewTextBoxColumn3.Width = 110;
			// 
			// dataGridViewTextBoxColumn6
			// 
			this.dataGridViewTextBoxColumn6.DataPropertyName = "ExpirationDate";
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.Azure;
			this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewTextBoxColumn6.HeaderText = "Expiration";
			this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
			this.dataGridViewTextBoxColumn6.Width = 110;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnHelp.Location = new System.Drawing.Point( 510, 237 );
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size( 76, 24 );
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler( this.btnHelp_Click );
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.horizontalLine1.Location = new System.Drawing.Point( 8, 226 );
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size( 576, 8 );
			this.horizontalLine1.TabIndex = 4;
			// 
			// PermissionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 592, 271 );
			this.Controls.Add( this.horizontalLine1 );
			this.Controls.Add( this.llAdd );
			this.Controls.Add( this.llRemove );
			this.Controls.Add( this.btnHelp );
			this.Controls.Add( this.objectPermissionDetailsDataGridView );
			this.Controls.Add( this.buttonCancel );
			this.Controls.Add( this.buttonOK );
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PermissionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Permissions";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.PermissionForm_KeyDown );
			( (System.ComponentModel.ISupportInitialize)( this.objectPermissionDetailsBindingSource ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.permissionBindingSource ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.objectPermissionDetailsDataGridView ) ).EndInit();
			this.ResumeLayout( false );

		}

		private void objectPermissionDetailsDataGridView_DataError( object sender, DataGridViewDataErrorEventArgs e )
		{
			// Only date parse errors in the expiration column show a message; errors in other
			// columns are handled here without one.
			if ( e.ColumnIndex == dataGridViewTextBoxColumn6.Index )
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Security.DateFormatNotValid" ) );
		}

		private void btnHelp_Click( object sender, EventArgs e )
		{
			HelpHelper.ShowHelp( AppDefines.HelpFileName, "en_1800_serveradministratorform_setpermissions.html" );
		}

		private void PermissionForm_KeyDown( object sender, KeyEventArgs e )
		{
			// KeyPreview is set, so F1 opens the help page whichever control has the focus.
			if ( e.KeyData == Keys.F1 )
				btnHelp_Click( null, null );
		}
	}
}
