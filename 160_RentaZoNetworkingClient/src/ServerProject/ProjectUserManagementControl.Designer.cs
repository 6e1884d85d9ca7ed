using System;
using System.Collections.Generic;
using System.Drawing;
namespace RentaZo.Networking.Client.ServerProject
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using RentaZo.Common;
    using RentaZo.Common.Data;
    using RentaZo.Controls;
    using RentaZo.Common.Localizer;
    using RentaZo.Common.Interfaces;
    using RentaZo.Networking.Common;
    using RentaZo.Networking.Common.ServerProject;
    using RentaZo.Networking.Common.Security;
    using RentaZo.Security;

    using RentaZo.Common.Remoting;

    partial class ProjectUserManagementControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.serverProjectUserBindingSource = new BindingSource(this.components);
            this.serverProjectUserDataGridView = new DataGridViewEx();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.Disabled = new RentaZo.Controls.DataGridViewDisableCheckBoxColumn();
            this.dataGridViewColumnServerProjectRole = new DataGridViewComboBoxColumn();
            this.llRemove = new LinkLabel();
            this.llAdd = new LinkLabel();
            ((ISupportInitialize)(this.serverProjectUserBindingSource)).BeginInit();
            ((ISupportInitialize)(this.serverProjectUserDataGridView)).BeginInit();
            this.SuspendLayout();
            //
            // serverProjectUserBindingSource
            // 
            this.serverProjectUserBindingSource.DataSource = typeof(ServerProjectUserInfo);
            this.serverProjectUserBindingSource.Sort = "UserName";
            // 
            // serverProjectUserDataGridView
            // 
            this.serverProjectUserDataGridView.AllowUserToAddRows = false;
            this.serverProjectUserDataGridView.AllowUserToDeleteRows = false;
            this.serverProjectUserDataGridView.AllowUserToResizeColumns = false;
            this.serverProjectUserDataGridView.AllowUserToResizeRows = false;
            this.serverProjectUserDataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.serverProjectUserDataGridView.AutoGenerateColumns = false;
            this.serverProjectUserDataGridView.BackgroundColor = SystemColors.Window;
            this.serverProjectUserDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.serverProjectUserDataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn3,
            this.Disabled,
            this.dataGridViewColumnServerProjectRole});
            this.serverProjectUserDataGridView.DataSource = this.serverProjectUserBindingSource;
            this.serverProjectUserDataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            this.serverProjectUserDataGridView.GridColor = Color.Lavender;
            this.serverProjectUserDataGridView.Location = new Point(0, 0);
            this.serverProjectUserDataGridView.Name = "serverProjectUserDataGridView";
            this.serverProjectUserDataGridView.RowHeadersVisible = false;
            this.serverProjectUserDataGridView.RowHeadersWidth = 20;
            this.serverProjectUserDataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.serverProjectUserDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.serverProjectUserDataGridView.Size = new Size(696, 276);
            this.serverProjectUserDataGridView.TabIndex = 0;
            this.serverProjectUserDataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.serverProjectUserDataGridView_CellValueChanged);

            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "UserName";
            this.dataGridViewTextBoxColumn1.HeaderText = "User name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 140;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "FullName";
            this.dataGridViewTextBoxColumn3.HeaderText = "Full name";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // Disabled
            // 
            this.Disabled.DataPropertyName = "Disabled";
            this.Disabled.HeaderText = "Disabled";
            this.Disabled.Name = "Disabled";
            this.Disabled.ReadOnly = true;
            this.Disabled.Resizable = DataGridViewTriState.True;
            this.Disabled.Width = 70;
            // 
            // dataGridViewColumnServerProjectRole
            // 
            this.dataGridViewColumnServerProjectRole.DataPropertyName = "ProjectRoleId";
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            this.dataGridViewColumnServerProjectRole.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewColumnServerProjectRole.FillWeight = 130F;
            this.dataGridViewColumnServerProjectRole.HeaderText = "Project role";
            this.dataGridViewColumnServerProjectRole.Name = "dataGridViewColumnServerProjectRole";
            this.dataGridViewColumnServerProjectRole.Resizable = DataGridViewTriState.True;
            this.dataGridViewColumnServerProjectRole.SortMode = DataGridViewColumnSortMode.Automatic;
            this.dataGridViewColumnServerProjectRole.Width = 150;
            // 
            // llRemove
            // 
            this.llRemove.ActiveLinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.llRemove.Font = new Font("Verdana", 8.25F);
            this.llRemove.LinkBehavior = LinkBehavior.NeverUnderline;
            this.llRemove.LinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llRemove.Location = new Point(180, 280);
            this.llRemove.Name = "llRemove";
            this.llRemove.Size = new Size(196, 20);
            this.llRemove.TabIndex = 2;
            this.llRemove.TabStop = true;
            this.llRemove.Text = "• Remove";
            this.llRemove.Click += new EventHandler(this.btnRemoveUser_Click);

            // 
            // llAdd
            // 
            this.llAdd.ActiveLinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.llAdd.Font = new Font("Verdana", 8.25F);
            this.llAdd.LinkBehavior = LinkBehavior.NeverUnderline;
            this.llAdd.LinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llAdd.Location = new Point(0, 280);
            this.llAdd.Name = "llAdd";
            this.llAdd.Size = new Size(176, 20);
            this.llAdd.TabIndex = 1;
            this.llAdd.TabStop = true;
            this.llAdd.Text = "• Add";
            this.llAdd.Click += new EventHandler(this.btnAddUser_Click);
            // 
            // ProjectUserManagementControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.llRemove);
            this.Controls.Add(this.llAdd);
            this.Controls.Add(this.serverProjectUserDataGridView);
            this.Name = "ProjectUserManagementControl";
            this.Size = new Size(696, 304);
            this.Enter += new EventHandler(this.ProjectUserManagementControl_Enter);
            ((ISupportInitialize)(this.serverProjectUserBindingSource)).EndInit();
            ((ISupportInitialize)(this.serverProjectUserDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private BindingSource serverProjectUserBindingSource;
        private DataGridViewEx serverProjectUserDataGridView;
        private LinkLabel llRemove;
        private LinkLabel llAdd;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private RentaZo.Controls.DataGridViewDisableCheckBoxColumn Disabled;
        private DataGridViewComboBoxColumn dataGridViewColumnServerProjectRole;
    }
}
