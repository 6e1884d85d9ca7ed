namespace RentaZo.Project.Dialogs.LanguageTerminal
{
	using System;
	using System.Windows.Forms;
	using RentaZo.Common;
	using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
	using RentaZo.Project.LogicAndData.LanguageTerminal;

	/// <summary>
	/// In no part: written from its caller (the older project list, ManageProjectsControl, which imports a marketplace
	/// project in two phases). Asks where the marketplace project is imported (this computer or a server, the built
	/// ImportLTServerSelector) and hands the choice on: the callback gets the server address (null: this computer),
	/// whether to import without a template, and the context the next form opens with.
	/// </summary>
	internal class ImportLTProjectForm : Form
	{
		private readonly projectInfo ltProjectInfo;
		private readonly bool withoutTemplate;
		private readonly Action<string, bool, LTImportFormOpenContext> onServerSelected;
		private readonly ImportLTServerSelector serverSelector;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public ImportLTProjectForm(projectInfo ltProjectInfo, bool withoutTemplate, Action<string, bool, LTImportFormOpenContext> onServerSelected)
		{
			this.ltProjectInfo = ltProjectInfo;
			this.withoutTemplate = withoutTemplate;
			this.onServerSelected = onServerSelected;

			serverSelector = new ImportLTServerSelector();
			serverSelector.Dock = DockStyle.Top;
			btnOK = new Button();
			btnOK.Text = RentaZoResourceManager.Instance.GetString("Common.OK");
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Click += btnOK_Click;
			btnCancel = new Button();
			btnCancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;

			ClientSize = new System.Drawing.Size(Math.Max(serverSelector.Width, 320), serverSelector.Height + btnOK.Height + 24);
			btnCancel.Location = new System.Drawing.Point(ClientSize.Width - btnCancel.Width - 8, ClientSize.Height - btnCancel.Height - 8);
			btnOK.Location = new System.Drawing.Point(btnCancel.Left - btnOK.Width - 8, btnCancel.Top);
			Controls.Add(serverSelector);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = ltProjectInfo.projectName;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!serverSelector.ConfigurationIsOK())
				return;

			var context = new LTImportFormOpenContext();
			context.LTProjectInfo = ltProjectInfo;
			context.StartLocation = Location;
			DialogResult = DialogResult.OK;
			Close();
			onServerSelected(serverSelector.ServerAddress, withoutTemplate, context);
		}
	}
}
