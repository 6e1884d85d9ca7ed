using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;

namespace RentaZo.Project
{
	/// <summary>
	/// The version history of one translation document: its minor versions (number, time, user, comment) in the
	/// current major version, from the project's version controller. Where reverting is allowed, the chosen earlier
	/// minor version can be made current; VersionReverted then tells the caller to reload its list.
	/// (In no part of the first commit; written from its callers, the translations lists, deleted documents and finances views.)
	/// </summary>
	public class HistoryGraphReportsForm : Form
	{
		private readonly ProjectDocumentBase projectDocument;
		private readonly DocumentInfo documentInfo;
		private readonly bool allowRevert;
		private MajorVersionInfo versionInfo;

		private ListView lvVersions;
		private ColumnHeader chVersion;
		private ColumnHeader chCreated;
		private ColumnHeader chUser;
		private ColumnHeader chComment;
		private Button btnRevert;
		private Button btnClose;

		public HistoryGraphReportsForm(ProjectDocumentBase projectDocument, DocumentInfo documentInfo)
			: this(projectDocument, documentInfo, true)
		{
		}

		public HistoryGraphReportsForm(ProjectDocumentBase projectDocument, DocumentInfo documentInfo, bool allowRevert)
		{
			this.projectDocument = projectDocument;
			this.documentInfo = documentInfo;
			this.allowRevert = allowRevert;
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			Text = string.Format("{0} - {1}", Text, documentInfo.DisplayName);
			btnRevert.Visible = allowRevert;
			lvVersions.SelectedIndexChanged += (s, e) => updateRevertButton();
			btnRevert.Click += btnRevert_Click;
			fillVersions();
		}

		/// <summary>True once the document was reverted to an earlier minor version.</summary>
		public bool VersionReverted { get; private set; }

		/// <summary>
		/// The reports behind a cost (the finance panes' history): set, the document's reports page lists them in
		/// place of the versions and displays the selected one, and nothing can be reverted.
		/// </summary>
		public System.Collections.Generic.IEnumerable<RentaZo.Project.POVReports.ReportInfo> Reports
		{
			set
			{
				versionInfo = null;
				lvVersions.Visible = false;
				// DocumentInfo is set before Reports, as the page reads it for each report.
				var page = new RentaZo.Project.Dialogs.Reports.DocumentReportsControl { ProjectDocument = projectDocument, DocumentInfo = documentInfo, Reports = value, Location = lvVersions.Location, Anchor = lvVersions.Anchor };
				// The form grows by what the page needs beyond the versions list.
				ClientSize += page.Size - lvVersions.Size;
				Controls.Add(page);
				updateRevertButton();
			}
		}

		private void fillVersions()
		{
			lvVersions.Items.Clear();
			versionInfo = projectDocument.VersionController?.GetDocumentCurrentVersion(documentInfo);
			if (versionInfo != null)
			{
				// Newest first.
				for (int minor = versionInfo.CurrentMinorVersion; minor >= 0; minor--)
				{
					MinorVersionInfo mvi = versionInfo.GetMinorVersionInfo(minor);
					ListViewItem item = new ListViewItem(string.Format("{0}.{1}", versionInfo.MajorVersion, minor));
					item.SubItems.Add(mvi.CreationTime == null ? string.Empty : mvi.CreationTime.AsLocalDateTime().ToString());
					item.SubItems.Add(mvi.CreatorUser ?? string.Empty);
					item.SubItems.Add(!string.IsNullOrEmpty(mvi.Comment) ? mvi.Comment : mvi.Details?.ToString() ?? string.Empty);
					item.Tag = minor;
					lvVersions.Items.Add(item);
				}
			}
			updateRevertButton();
		}

		private void updateRevertButton()
		{
			// Only an earlier minor version can be made current.
			btnRevert.Enabled = allowRevert && versionInfo != null && lvVersions.SelectedItems.Count == 1
				&& (int)lvVersions.SelectedItems[0].Tag != versionInfo.CurrentMinorVersion;
		}

		private void btnRevert_Click(object sender, EventArgs e)
		{
			if (lvVersions.SelectedItems.Count != 1)
				return;
			int minor = (int)lvVersions.SelectedItems[0].Tag;
			projectDocument.VersionController.RevertDocumentMinorVersion(documentInfo, minor);
			VersionReverted = true;
			fillVersions();
		}

		private void InitializeComponent()
		{
			lvVersions = new ListView();
			chVersion = new ColumnHeader();
			chCreated = new ColumnHeader();
			chUser = new ColumnHeader();
			chComment = new ColumnHeader();
			btnRevert = new Button();
			btnClose = new Button();
			SuspendLayout();
			chVersion.Text = "Version";
			chVersion.Width = 70;
			chCreated.Text = "Created";
			chCreated.Width = 140;
			chUser.Text = "User";
			chUser.Width = 110;
			chComment.Text = "Comment";
			chComment.Width = 240;
			lvVersions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvVersions.Columns.AddRange(new[] { chVersion, chCreated, chUser, chComment });
			lvVersions.FullRowSelect = true;
			lvVersions.HideSelection = false;
			lvVersions.Location = new System.Drawing.Point(12, 12);
			lvVersions.MultiSelect = false;
			lvVersions.Name = "lvVersions";
			lvVersions.Size = new System.Drawing.Size(580, 300);
			lvVersions.View = View.Details;
			btnRevert.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnRevert.Location = new System.Drawing.Point(426, 322);
			btnRevert.Name = "btnRevert";
			btnRevert.Size = new System.Drawing.Size(85, 23);
			btnRevert.Text = "Revert";
			btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnClose.DialogResult = DialogResult.Cancel;
			btnClose.Location = new System.Drawing.Point(517, 322);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(75, 23);
			btnClose.Text = "Close";
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(604, 357);
			Controls.AddRange(new Control[] { lvVersions, btnRevert, btnClose });
			MinimizeBox = false;
			Name = "HistoryGraphReportsForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Version history";
			ResumeLayout(false);
		}
	}
}
