using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.HandoffDelivery;

namespace RentaZo.Project.ServerProject.PackageHub
{
	/// <summary>
	/// Written from its callers (no part holds it): confirms the import of an update package into an
	/// online project. Lists the package's documents with the project document each one updates and
	/// lets the user choose the package's resources to import.
	/// </summary>
	public class ImportHandoffUpdatePackageForm : Form
	{
		private readonly Label lblProject;
		private readonly ListView lvDocuments;
		private readonly NspPackageResourcesControl pResources;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public ImportHandoffUpdatePackageForm()
		{
			this.lblProject = new Label();
			this.lvDocuments = new ListView();
			this.pResources = new NspPackageResourcesControl();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblProject.AutoSize = true;
			this.lblProject.Location = new System.Drawing.Point(8, 8);
			this.lblProject.Name = "lblProject";
			this.lvDocuments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lvDocuments.FullRowSelect = true;
			this.lvDocuments.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.lvDocuments.Location = new System.Drawing.Point(8, 32);
			this.lvDocuments.Name = "lvDocuments";
			this.lvDocuments.Size = new System.Drawing.Size(592, 200);
			this.lvDocuments.TabIndex = 0;
			this.lvDocuments.View = View.Details;
			this.lvDocuments.Columns.Add("Document", 260);
			this.lvDocuments.Columns.Add("Language", 80);
			this.lvDocuments.Columns.Add("Updates", 240);
			this.pResources.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pResources.Location = new System.Drawing.Point(8, 240);
			this.pResources.Name = "pResources";
			this.pResources.Size = new System.Drawing.Size(592, 200);
			this.pResources.TabIndex = 1;
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(418, 448);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(512, 448);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(608, 479);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.pResources);
			this.Controls.Add(this.lvDocuments);
			this.Controls.Add(this.lblProject);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportHandoffUpdatePackageForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Import update package";
			this.ResumeLayout(false);
			this.PerformLayout();

			// Runs after the controls are built, so localized texts replace the defaults.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Fills the form from the checked package. A package document is matched to the project's
		/// document through docGuidMappings (package document guid to online document guid), else by
		/// its own guid; a document with no match is added to the project as a new one.
		/// </summary>
		public void Init(HandoffPackageCheckResult packageCheck, IDictionary<Guid, Guid> docGuidMappings, string projectName, IEnumerable<ServerProjectTranslationDocInfo2> documents)
		{
			this.lblProject.Text = projectName;

			Dictionary<Guid, ServerProjectTranslationDocInfo2> projectDocs = new Dictionary<Guid, ServerProjectTranslationDocInfo2>();
			foreach (ServerProjectTranslationDocInfo2 doc in documents ?? Enumerable.Empty<ServerProjectTranslationDocInfo2>())
				projectDocs[doc.DocumentGuid] = doc;

			this.lvDocuments.BeginUpdate();
			this.lvDocuments.Items.Clear();
			foreach (PackageContainedDocumentInfo packageDoc in packageCheck.ContainedDocuments)
			{
				Guid projectDocGuid;
				if (docGuidMappings == null || !docGuidMappings.TryGetValue(packageDoc.DocumentGuid, out projectDocGuid))
					projectDocGuid = packageDoc.DocumentGuid;

				ServerProjectTranslationDocInfo2 projectDoc;
				string updates = projectDocs.TryGetValue(projectDocGuid, out projectDoc) ? projectDoc.DisplayName : "-";
				this.lvDocuments.Items.Add(new ListViewItem(new string[] { packageDoc.DocumentName, packageDoc.TargetLangCode, updates }));
			}
			this.lvDocuments.EndUpdate();

			this.pResources.InitializeControl(packageCheck);
			this.pResources.Visible = this.pResources.PackageContainsResources;
		}

		public bool ImportProjectTM
		{
			get { return this.pResources.ImportProjectTM; }
		}

		public bool ImportProjectTB
		{
			get { return this.pResources.ImportProjectTB; }
		}

		public IEnumerable<Guid> ResourceGuidsToImport
		{
			get { return this.pResources.ResourceGuidsToImport; }
		}
	}
}
