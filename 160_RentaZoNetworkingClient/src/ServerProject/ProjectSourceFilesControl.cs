using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Client.ServerProject
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, NewServerProjectForm, whose documents page it is.) The server
	/// project's translation documents: the ones the server holds (the record's Documents, which the users page lists from the
	/// server) and the bilingual files added here, which wait in the record's ServerProjectTranslationDocs as New until
	/// SPModificationController uploads them on Apply or OK. Only an added document that is not uploaded yet can be removed.
	/// </summary>
	public class ProjectSourceFilesControl : ServerProjectConfigBase
	{
		private ListView listDocuments;
		private ColumnHeader columnName;
		private ColumnHeader columnPath;
		private Button buttonAdd;
		private Button buttonRemove;

		private bool editMode;
		private IServerProjectManager serverProjectManager;
		private ServerProjectDetailedInfo projectDetailedInfo;
		private Form parentForm;

		public ProjectSourceFilesControl()
		{
			this.InitializeComponent();
		}

		public void Init(bool editMode, IServerProjectManager serverProjectManager, ServerProjectDetailedInfo projectDetailedInfo, Form parentForm)
		{
			this.editMode = editMode;
			this.serverProjectManager = serverProjectManager;
			this.projectDetailedInfo = projectDetailedInfo;
			this.parentForm = parentForm;
			this.updateView();
		}

		/// <summary>
		/// After an apply: the added documents are on the server now (Unchanged), so they leave the list of documents to
		/// upload and show among the server's ones.
		/// </summary>
		public void ReInit(bool editMode)
		{
			this.editMode = editMode;
			if (this.projectDetailedInfo.ServerProjectTranslationDocs != null)
			{
				for (int i = this.projectDetailedInfo.ServerProjectTranslationDocs.Count - 1; i >= 0; i--)
				{
					if (this.projectDetailedInfo.ServerProjectTranslationDocs[i].InfoState != InfoState.New)
						this.projectDetailedInfo.ServerProjectTranslationDocs.RemoveAt(i);
				}
			}
			this.updateView();
		}

		/// <summary>
		/// The page is shown: the server's documents may have been listed meanwhile (the users page lists them).
		/// </summary>
		public void updateControlStatesOnTabChange()
		{
			this.updateView();
		}

		/// <summary>
		/// Returns true when saving must be blocked: an added document's file is gone.
		/// </summary>
		public bool Validate()
		{
			if (this.projectDetailedInfo == null || this.projectDetailedInfo.ServerProjectTranslationDocs == null)
				return false;
			foreach (ServerProjectTranslationDocInfo docInfo in this.projectDetailedInfo.ServerProjectTranslationDocs)
			{
				if (docInfo.InfoState == InfoState.New && !File.Exists(docInfo.BilingualPath))
				{
					MessageBox.Show(this.parentForm, docInfo.BilingualPath, RentaZoResourceManager.Instance.GetString("MuliXML.FileNotFound"),
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return true;
				}
			}
			return false;
		}

		private void updateView()
		{
			this.listDocuments.BeginUpdate();
			this.listDocuments.Items.Clear();
			if (this.projectDetailedInfo != null)
			{
				if (this.projectDetailedInfo.Documents != null)
				{
					foreach (OldServerProjectTranslationDocInfo docInfo in this.projectDetailedInfo.Documents)
					{
						if (docInfo.DocumentInfo != null)
							this.listDocuments.Items.Add(new ListViewItem(new[] { docInfo.DocumentInfo.Name, "" }));
					}
				}
				if (this.projectDetailedInfo.ServerProjectTranslationDocs != null)
				{
					foreach (ServerProjectTranslationDocInfo docInfo in this.projectDetailedInfo.ServerProjectTranslationDocs)
					{
						if (docInfo.InfoState == InfoState.New)
							this.listDocuments.Items.Add(new ListViewItem(new[] { docInfo.Name, docInfo.BilingualPath }) { Tag = docInfo });
					}
				}
			}
			this.listDocuments.EndUpdate();
			this.updateControlStates();
		}

		private void updateControlStates()
		{
			bool hasLanguage = this.projectDetailedInfo != null && this.projectDetailedInfo.ServerProjectInfo != null
				&& this.projectDetailedInfo.ServerProjectInfo.LanguagePair != null;
			this.buttonAdd.Enabled = hasLanguage;
			bool addedSelected = false;
			foreach (ListViewItem item in this.listDocuments.SelectedItems)
				addedSelected |= item.Tag != null;
			this.buttonRemove.Enabled = addedSelected;
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				if (dialog.ShowDialog(this.parentForm) != DialogResult.OK)
					return;
				if (this.projectDetailedInfo.ServerProjectTranslationDocs == null)
					this.projectDetailedInfo.ServerProjectTranslationDocs = new ServerProjectTranslationDocInfoCollection();
				string targetLangCode = this.projectDetailedInfo.ServerProjectInfo.LanguagePair.Target.LangCode;
				foreach (string path in dialog.FileNames)
				{
					ServerProjectTranslationDocInfo docInfo = new ServerProjectTranslationDocInfo(Guid.NewGuid(), Path.GetFileName(path), targetLangCode,
						default(DocumentStatus), 0, 0, 0, null, null, null, null, null, null, null, null, null, null, null, null,
						null, null, 0, path);
					docInfo.InfoState = InfoState.New;
					this.projectDetailedInfo.ServerProjectTranslationDocs.Add(docInfo);
				}
			}
			this.updateView();
			this.onChanged();
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in this.listDocuments.SelectedItems)
			{
				ServerProjectTranslationDocInfo docInfo = item.Tag as ServerProjectTranslationDocInfo;
				if (docInfo != null)
					this.projectDetailedInfo.ServerProjectTranslationDocs.Remove(docInfo);
			}
			this.updateView();
			this.onChanged();
		}

		private void listDocuments_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.updateControlStates();
		}

		private void InitializeComponent()
		{
			this.listDocuments = new ListView();
			this.columnName = new ColumnHeader();
			this.columnPath = new ColumnHeader();
			this.buttonAdd = new Button();
			this.buttonRemove = new Button();
			this.SuspendLayout();
			// 
			// listDocuments
			// 
			this.listDocuments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listDocuments.Columns.AddRange(new ColumnHeader[] { this.columnName, this.columnPath });
			this.listDocuments.FullRowSelect = true;
			this.listDocuments.HideSelection = false;
			this.listDocuments.Location = new System.Drawing.Point(0, 0);
			this.listDocuments.Name = "listDocuments";
			this.listDocuments.Size = new System.Drawing.Size(600, 330);
			this.listDocuments.TabIndex = 0;
			this.listDocuments.View = View.Details;
			this.listDocuments.SelectedIndexChanged += new EventHandler(this.listDocuments_SelectedIndexChanged);
			// 
			// columnName
			// 
			this.columnName.Text = "Document";
			this.columnName.Width = 250;
			// 
			// columnPath
			// 
			this.columnPath.Text = "File to upload";
			this.columnPath.Width = 330;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonAdd.Location = new System.Drawing.Point(0, 336);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(90, 23);
			this.buttonAdd.TabIndex = 1;
			this.buttonAdd.Text = "Add...";
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonRemove.Location = new System.Drawing.Point(96, 336);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(90, 23);
			this.buttonRemove.TabIndex = 2;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new EventHandler(this.buttonRemove_Click);
			// 
			// ProjectSourceFilesControl
			// 
			this.Controls.Add(this.listDocuments);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonRemove);
			this.Name = "ProjectSourceFilesControl";
			this.Size = new System.Drawing.Size(600, 360);
			this.ResumeLayout(false);
		}
	}
}
