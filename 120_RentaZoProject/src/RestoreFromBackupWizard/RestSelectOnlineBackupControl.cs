/*
 * Shows the user's online project backups in a read-only, single-row-select grid so the wizard can
 * pick one to restore. SetGridContent wraps the list in a sortable binding list and sorts it
 * newest first. GetSelectedDownloadedBackupInfo reads the bound current row. A hidden Delete link
 * removes the current backup on the authenticated backup service and reloads the grid from the
 * server's list. Another link opens the backups page in the browser, and date cells show a tooltip
 * with the full date and time.
 */
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common.Data;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Project.LogicAndData;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.RestoreFromBackupWizard
{
	public class RestSelectOnlineBackupControl : UserControl
	{
		private SortableBindingList<DownloadedBackupInfo> _downloadedBackupInfos;

		private IContainer components;

		private LinkLabelEx lnkLblEVInBrowser;

		private LinkLabelEx lblDelete;

		private DataGridView dGVOnlineBackups;

		private BindingSource downloadedBackupInfoBindingSource;

		private DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn shortDateDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn sizeInMBDataGridViewTextBoxColumn;

		public RestSelectOnlineBackupControl()
		{
			this.InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// The Delete link stays hidden even after localization has set the texts.
			this.lblDelete.Visible = false;
		}

		private void lnkLblEVInBrowser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			LTHelper.OpenAuthenticatedPageInBrowser(UserServiceWrapper.UserLinks.MyRentaZoBackups);
		}

		/// <summary>
		/// Each call replaces the whole bound list rather than merging. The sort string names the
		/// Date property in descending order, so the newest backup is listed first.
		/// </summary>
		internal void SetGridContent(List<DownloadedBackupInfo> downloadedInfos)
		{
			this._downloadedBackupInfos = new SortableBindingList<DownloadedBackupInfo>(downloadedInfos);
			this.downloadedBackupInfoBindingSource.DataSource = this._downloadedBackupInfos;
			this.downloadedBackupInfoBindingSource.Sort = "Date desc";
		}

		/// <summary>
		/// Throws when no row is current, for example when the list is empty. Callers must first
		/// check that a backup is selected.
		/// </summary>
		public DownloadedBackupInfo GetSelectedDownloadedBackupInfo()
		{
			if (this.downloadedBackupInfoBindingSource.Current == null)
			{
				throw new Exception("Unsupported");
			}
			return (DownloadedBackupInfo)this.downloadedBackupInfoBindingSource.Current;
		}

		private void lblDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The early return keeps GetSelectedDownloadedBackupInfo from throwing when nothing is
			// selected.
			if (this.downloadedBackupInfoBindingSource.Current == null)
			{
				return;
			}
			DownloadedBackupInfo selectedDownloadedBackupInfo = this.GetSelectedDownloadedBackupInfo();
			using (AuthenticatedRentazoBackupServiceClient authenticatedRentazoBackupServiceClient = AuthenticatedRentazoBackupServiceClient.CreateServiceClient())
			{
				authenticatedRentazoBackupServiceClient.removeBackup(selectedDownloadedBackupInfo.Id);
				// After the removal the list is fetched again and mapped field by field into new
				// DownloadedBackupInfo objects, so the grid shows what the server now holds. The
				// using block disposes the client once both calls are done.
				projectBackup[] source = authenticatedRentazoBackupServiceClient.listBackups();
				this.SetGridContent((from b in source
				select new DownloadedBackupInfo(b.id, b.uri, b.fileName, b.description, b.backupDate, b.size)).ToList<DownloadedBackupInfo>());
			}
		}

		private void dGVOnlineBackups_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			DataGridView dataGridView = (DataGridView)sender;
			// A negative row index is the column header, which has no bound item.
			if (e.RowIndex < 0)
			{
				return;
			}
			DownloadedBackupInfo downloadedBackupInfo = (DownloadedBackupInfo)dataGridView.Rows[e.RowIndex].DataBoundItem;
			// Only the date column gets a tooltip: the cell shows ShortDate, while the tooltip
			// adds the time, such as a short date followed by a short time.
			if (e.ColumnIndex == this.shortDateDataGridViewTextBoxColumn.Index)
			{
				e.ToolTipText = String.Format("{0} {1}", downloadedBackupInfo.Date.ToShortDateString(), downloadedBackupInfo.Date.ToShortTimeString());
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Columns are not generated automatically; each one binds by DataPropertyName to FileName,
		/// Description, ShortDate or SizeInMB. MultiSelect is off and selection is by full row, so
		/// the binding source's Current is always one backup.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lnkLblEVInBrowser = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lblDelete = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.dGVOnlineBackups = new System.Windows.Forms.DataGridView();
			this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.shortDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sizeInMBDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.downloadedBackupInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dGVOnlineBackups)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.downloadedBackupInfoBindingSource)).BeginInit();
			this.SuspendLayout();
			this.lnkLblEVInBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lnkLblEVInBrowser.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lnkLblEVInBrowser.Location = new System.Drawing.Point(4, 208);
			this.lnkLblEVInBrowser.Name = "lnkLblEVInBrowser";
			this.lnkLblEVInBrowser.Size = new System.Drawing.Size(500, 20);
			this.lnkLblEVInBrowser.TabIndex = 1;
			this.lnkLblEVInBrowser.TabStop = true;
			this.lnkLblEVInBrowser.Text = "View project backups in browser";
			this.lnkLblEVInBrowser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblEVInBrowser_LinkClicked);
			this.lblDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDelete.AutoSize = true;
			this.lblDelete.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lblDelete.LinkColor = System.Drawing.Color.Magenta;
			this.lblDelete.Location = new System.Drawing.Point(506, 209);
			this.lblDelete.Name = "lblDelete";
			this.lblDelete.Size = new System.Drawing.Size(38, 13);
			this.lblDelete.TabIndex = 2;
			this.lblDelete.TabStop = true;
			this.lblDelete.Text = "Delete";
			this.lblDelete.Visible = false;
			this.lblDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblDelete_LinkClicked);
			this.dGVOnlineBackups.AllowUserToAddRows = false;
			this.dGVOnlineBackups.AllowUserToDeleteRows = false;
			this.dGVOnlineBackups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dGVOnlineBackups.AutoGenerateColumns = false;
			this.dGVOnlineBackups.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dGVOnlineBackups.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dGVOnlineBackups.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dGVOnlineBackups.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dGVOnlineBackups.ColumnHeadersHeight = 22;
			this.dGVOnlineBackups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dGVOnlineBackups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fileNameDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn,
            this.shortDateDataGridViewTextBoxColumn,
            this.sizeInMBDataGridViewTextBoxColumn});
			this.dGVOnlineBackups.DataSource = this.downloadedBackupInfoBindingSource;
			this.dGVOnlineBackups.GridColor = System.Drawing.Color.Lavender;
			this.dGVOnlineBackups.Location = new System.Drawing.Point(4, 4);
			this.dGVOnlineBackups.MultiSelect = false;
			this.dGVOnlineBackups.Name = "dGVOnlineBackups";
			this.dGVOnlineBackups.ReadOnly = true;
			this.dGVOnlineBackups.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dGVOnlineBackups.RowHeadersVisible = false;
			this.dGVOnlineBackups.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dGVOnlineBackups.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dGVOnlineBackups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dGVOnlineBackups.Size = new System.Drawing.Size(600, 201);
			this.dGVOnlineBackups.TabIndex = 0;
			this.dGVOnlineBackups.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dGVOnlineBackups_CellToolTipTextNeeded);
			this.fileNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.fileNameDataGridViewTextBoxColumn.DataPropertyName = "FileName";
			this.fileNameDataGridViewTextBoxColumn.FillWeight = 183.6782F;
			this.fileNameDataGridViewTextBoxColumn.HeaderText = "File name";
			this.fileNameDataGridViewTextBoxColumn.Name = "fileNameDataGridViewTextBoxColumn";
			this.fileNameDataGridViewTextBoxColumn.ReadOnly = true;
			this.fileNameDataGridViewTextBoxColumn.Width = 200;
			this.descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
			this.descriptionDataGridViewTextBoxColumn.FillWeight = 15.30653F;
			this.descriptionDataGridViewTextBoxColumn.HeaderText = "Description";
			this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
			this.descriptionDataGridViewTextBoxColumn.ReadOnly = true;
			this.shortDateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.shortDateDataGridViewTextBoxColumn.DataPropertyName = "ShortDate";
			this.shortDateDataGridViewTextBoxColumn.FillWeight = 99.49239F;
			this.shortDateDataGridViewTextBoxColumn.HeaderText = "Date";
			this.shortDateDataGridViewTextBoxColumn.Name = "shortDateDataGridViewTextBoxColumn";
			this.shortDateDataGridViewTextBoxColumn.ReadOnly = true;
			this.shortDateDataGridViewTextBoxColumn.Width = 55;
			this.sizeInMBDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.sizeInMBDataGridViewTextBoxColumn.DataPropertyName = "SizeInMB";
			this.sizeInMBDataGridViewTextBoxColumn.FillWeight = 101.5228F;
			this.sizeInMBDataGridViewTextBoxColumn.HeaderText = "Size";
			this.sizeInMBDataGridViewTextBoxColumn.Name = "sizeInMBDataGridViewTextBoxColumn";
			this.sizeInMBDataGridViewTextBoxColumn.ReadOnly = true;
			this.sizeInMBDataGridViewTextBoxColumn.Width = 52;
			this.downloadedBackupInfoBindingSource.DataSource = typeof(RentaZo.Project.LogicAndData.DownloadedBackupInfo);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.lblDelete);
			base.Controls.Add(this.lnkLblEVInBrowser);
			base.Controls.Add(this.dGVOnlineBackups);
			base.Name = "RestSelectOnlineBackupControl";
			base.Size = new System.Drawing.Size(608, 231);
			((System.ComponentModel.ISupportInitialize)(this.dGVOnlineBackups)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.downloadedBackupInfoBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
