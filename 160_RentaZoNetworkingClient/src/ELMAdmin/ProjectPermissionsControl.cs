/*
 * Shows a read-only grid of project permission assignments loaded from an ELM server, with a
 * loading picture shown while a request runs. Initialize binds a server URL and starts the first
 * load, and toggling the checkbox reloads the grid with that filter. Loads run in the background,
 * and only the newest one may fill the grid. All loads share one cancellation source, which is
 * cancelled when the parent form closes.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.ReferenceDocuments.Common;

#endregion

namespace RentaZo.Networking.Client.ELMAdmin
{
	[RentaZoLocalized()]
	public class ProjectPermissionsControl : UserControl
	{
		#region vars
		private string serverUrl;
		private IELMServer elmServer;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox cbShowOnlyLatestDeadline;
		private RentaZo.Controls.Grids.DataGridViewEx gvProjectPermissionAssignment;
		private System.Windows.Forms.DataGridViewTextBoxColumn dgcProjectPermsUser;
		private System.Windows.Forms.DataGridViewTextBoxColumn dgcProjectPermsProject;
		private System.Windows.Forms.DataGridViewTextBoxColumn dgcProjectPermsExpiryLocal;
		private System.Windows.Forms.BindingSource bsProjectPermissionAssignment;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pbLoading;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		/// <summary>
		/// This source is never recreated, so once the form has closed every later refresh gets an
		/// already-cancelled token.
		/// </summary>
		private CancellationTokenSource cancellationToken = new CancellationTokenSource();
		/// <summary>
		/// Each refresh stamps itself with this counter, and a finished request whose stamp is no
		/// longer current is ignored.
		/// </summary>
		private int refreshVersion;

		#endregion

		#region ctor

		public ProjectPermissionsControl()
		{
			InitializeComponent();
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			dgcProjectPermsExpiryLocal.CellTemplate.Style.Format = "yyyy-MM-dd HH:mm";
		}

		#endregion

		#region event handlers

		public void Initialize(string serverUrl)
		{
			// ParentForm must already be set, so call this only after the control has been placed
			// on a form.
			ParentForm.FormClosing += (sender, e) =>
			{
				cancellationToken.Cancel();
			};
			if (serverUrl != this.serverUrl)
			{
				this.serverUrl = serverUrl;
				elmServer = RemotingObjectFactory.GetELMServer(serverUrl);
			}
			refreshData();
		}

		private void refreshData()
		{
			// Example: toggling the checkbox twice quickly creates versions 1 and 2; if request 1
			// returns after request 2 has started, its result is dropped and only result 2 reaches
			// the grid.
			int version = ++refreshVersion;
			bool showOnlyLatest = cbShowOnlyLatestDeadline.Checked;
			AsyncHelper.ExecuteAsyncWithUIUpdate(
				() => elmServer.ListProjectPermissionAssignmentsEx(new ListProjectPermissionAssignmentsRequest(showOnlyLatest)),
				t => { if (version == refreshVersion) updateUI(t.Result); },
				cancellationToken.Token,
				pbLoading,
				true
			);
		}

		private void updateUI(ProjectPermissionAssignmentInfoCollection result)
		{
			bsProjectPermissionAssignment.DataSource = result;
		}

		/// <summary>
		/// The designer sets Checked before it subscribes this handler, so construction triggers no
		/// load and the first load comes from Initialize.
		/// </summary>
		private void cbShowOnlyLatestDeadline_CheckedChanged(object sender, EventArgs e)
		{
			refreshData();
		}
		#endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
            if (disposing && (components != null))
                components.Dispose();

			base.Dispose( disposing );
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			cbShowOnlyLatestDeadline = new System.Windows.Forms.CheckBox();
			label1 = new System.Windows.Forms.Label();
			gvProjectPermissionAssignment = new RentaZo.Controls.Grids.DataGridViewEx();
			dgcProjectPermsUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
			dgcProjectPermsProject = new System.Windows.Forms.DataGridViewTextBoxColumn();
			dgcProjectPermsExpiryLocal = new System.Windows.Forms.DataGridViewTextBoxColumn();
			bsProjectPermissionAssignment = new System.Windows.Forms.BindingSource(components);
			pbLoading = new System.Windows.Forms.PictureBox();
			tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(gvProjectPermissionAssignment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(bsProjectPermissionAssignment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pbLoading)).BeginInit();
			tableLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// cbShowOnlyLatestDeadline
			// 
			cbShowOnlyLatestDeadline.AutoSize = true;
			cbShowOnlyLatestDeadline.CheckAlign = System.Drawing.ContentAlignment.BottomRight;
			cbShowOnlyLatestDeadline.Checked = true;
			cbShowOnlyLatestDeadline.CheckState = System.Windows.Forms.CheckState.Checked;
			cbShowOnlyLatestDeadline.Dock = System.Windows.Forms.DockStyle.Fill;
			cbShowOnlyLatestDeadline.Location = new System.Drawing.Point(344, 3);
			cbShowOnlyLatestDeadline.Name = "cbShowOnlyLatestDeadline";
			cbShowOnlyLatestDeadline.Size = new System.Drawing.Size(211, 24);
			cbShowOnlyLatestDeadline.TabIndex = 43;
			cbShowOnlyLatestDeadline.Text = "Show only latest deadline for each user";
			cbShowOnlyLatestDeadline.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			cbShowOnlyLatestDeadline.UseVisualStyleBackColor = true;
			cbShowOnlyLatestDeadline.CheckedChanged += cbShowOnlyLatestDeadline_CheckedChanged;
			// 
			// label1
			// 
			label1.Dock = System.Windows.Forms.DockStyle.Fill;
			label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			label1.Location = new System.Drawing.Point(0, 0);
			label1.Margin = new System.Windows.Forms.Padding(0);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(311, 30);
			label1.TabIndex = 42;
			label1.Text = "Project permissions";
			label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// gvProjectPermissionAssignment
			// 
			gvProjectPermissionAssignment.AllowUserToAddRows = false;
			gvProjectPermissionAssignment.AllowUserToDeleteRows = false;
			gvProjectPermissionAssignment.AllowUserToResizeColumns = false;
			gvProjectPermissionAssignment.AllowUserToResizeRows = false;
			gvProjectPermissionAssignment.AutoGenerateColumns = false;
			gvProjectPermissionAssignment.BackgroundColor = System.Drawing.SystemColors.Window;
			gvProjectPermissionAssignment.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			gvProjectPermissionAssignment.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			gvProjectPermissionAssignment.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dgcProjectPermsUser, dgcProjectPermsProject, dgcProjectPermsExpiryLocal });
			tableLayoutPanel.SetColumnSpan(gvProjectPermissionAssignment, 3);
			gvProjectPermissionAssignment.DataSource = bsProjectPermissionAssignment;
			gvProjectPermissionAssignment.Dock = System.Windows.Forms.DockStyle.Fill;
			gvProjectPermissionAssignment.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			gvProjectPermissionAssignment.GridColor = System.Drawing.Color.Lavender;
			gvProjectPermissionAssignment.Location = new System.Drawing.Point(3, 33);
			gvProjectPermissionAssignment.Name = "gvProjectPermissionAssignment";
			gvProjectPermissionAssignment.RowHeadersVisible = false;
			gvProjectPermissionAssignment.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			gvProjectPermissionAssignment.Size = new System.Drawing.Size(552, 351);
			gvProjectPermissionAssignment.StandardTab = true;
			gvProjectPermissionAssignment.TabIndex = 41;
			// 
			// dgcProjectPermsUser
			// 
			dgcProjectPermsUser.DataPropertyName = "UserName";
			dgcProjectPermsUser.HeaderText = "User";
			dgcProjectPermsUser.Name = "dgcProjectPermsUser";
			dgcProjectPermsUser.Width = 200;
			// 
			// dgcProjectPermsProject
			// 
			dgcProjectPermsProject.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			dgcProjectPermsProject.DataPropertyName = "ProjectName";
			dgcProjectPermsProject.HeaderText = "Project";
			dgcProjectPermsProject.Name = "dgcProjectPermsProject";
			// 
			// dgcProjectPermsExpiryLocal
			// 
			dgcProjectPermsExpiryLocal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			dgcProjectPermsExpiryLocal.DataPropertyName = "ExpiryLocal";
			dgcProjectPermsExpiryLocal.HeaderText = "Expiry";
			dgcProjectPermsExpiryLocal.MinimumWidth = 100;
			dgcProjectPermsExpiryLocal.Name = "dgcProjectPermsExpiryLocal";
			// 
			// bsProjectPermissionAssignment
			// 
			bsProjectPermissionAssignment.DataSource = typeof(ProjectPermissionAssignmentInfo);
			// 
			// pbLoading
			// 
			pbLoading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			pbLoading.Location = new System.Drawing.Point(314, 3);
			pbLoading.Name = "pbLoading";
			pbLoading.Size = new System.Drawing.Size(24, 24);
			pbLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			pbLoading.TabIndex = 44;
			pbLoading.TabStop = false;
			// 
			// tableLayoutPanel
			// 
			tableLayoutPanel.ColumnCount = 3;
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel.Controls.Add(label1, 0, 0);
			tableLayoutPanel.Controls.Add(gvProjectPermissionAssignment, 0, 1);
			tableLayoutPanel.Controls.Add(cbShowOnlyLatestDeadline, 2, 0);
			tableLayoutPanel.Controls.Add(pbLoading, 1, 0);
			tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 2;
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel.Size = new System.Drawing.Size(558, 387);
			tableLayoutPanel.TabIndex = 45;
			// 
			// ProjectPermissionsControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
			Name = "ProjectPermissionsControl";
			Size = new System.Drawing.Size(558, 387);
			((System.ComponentModel.ISupportInitialize)(gvProjectPermissionAssignment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(bsProjectPermissionAssignment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pbLoading)).EndInit();
			tableLayoutPanel.ResumeLayout(false);
			tableLayoutPanel.PerformLayout();
			ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
