using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The LiveDocs settings of one corpus in a project (CorpusManipulatorControl's Settings command): either the
	/// project's defaults, or a settings resource of its own, ticked in the settings list. Written from that caller
	/// (no part holds it), as 136's SelectTMSettingsForTMForm does it for a TM.
	/// </summary>
	public class SelectCorpusSettingsForCorpusForm : Form
	{
		private readonly ProjectResourceRegistry corpusProjectResourceReg;
		private readonly CheckBox cbUseProjectDefaults;
		private readonly CorpusSettingsResourceControl corpusSettingsResourceControl;
		private readonly Button btnOK;
		private readonly Button btnCancel;
		private readonly Button btnHelp;

		/// <param name="corpusProjectResourceReg">The project's resource registry for corpus settings.</param>
		/// <param name="corpusGuid">The corpus's GUID.</param>
		/// <param name="serverProjectMode">Whether this is a server project.</param>
		/// <param name="serverUrl">The URL of the server having this project.</param>
		public SelectCorpusSettingsForCorpusForm(ProjectResourceRegistry corpusProjectResourceReg, Guid corpusGuid, bool serverProjectMode, string serverUrl)
		{
			this.corpusProjectResourceReg = corpusProjectResourceReg;

			cbUseProjectDefaults = new CheckBox { Name = "cbUseProjectDefaults", Text = "Use &project defaults", Location = new Point(8, 12), Size = new Size(464, 24) };
			corpusSettingsResourceControl = new CorpusSettingsResourceControl(ResourceControlDisplayMode.NoToolbars)
			{
				Name = "corpusSettingsResourceControl", Location = new Point(4, 40), Size = new Size(471, 179),
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
			};
			btnOK = new Button { Name = "btnOK", Text = "&OK", Location = new Point(201, 225), Size = new Size(88, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnCancel = new Button { Name = "btnCancel", Text = "&Cancel", Location = new Point(293, 225), Size = new Size(88, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
			btnHelp = new Button { Name = "btnHelp", Text = "&Help", Location = new Point(385, 225), Size = new Size(88, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnOK.Click += btnOK_Click;
			btnHelp.Click += (s, e) => showHelp();

			Name = "SelectCorpusSettingsForCorpusForm";
			Text = "LiveDocs settings";
			ClientSize = new Size(480, 256);
			FormBorderStyle = FormBorderStyle.Sizable;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			KeyPreview = true;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { cbUseProjectDefaults, corpusSettingsResourceControl, btnOK, btnCancel, btnHelp });
			KeyDown += (s, e) => { if (e.KeyData == Keys.F1) showHelp(); };

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			corpusSettingsResourceControl.ServerURL = serverUrl;
			// Defaults are in use when the registry holds no entries for this corpus's GUID.
			cbUseProjectDefaults.Checked = corpusProjectResourceReg.Count(corpusGuid.ToString()) == 0;
			corpusSettingsResourceControl.Enabled = !cbUseProjectDefaults.Checked;
			corpusSettingsResourceControl.SetSpecialFilteredForCorpusOperation(corpusProjectResourceReg, corpusGuid, serverProjectMode, serverUrl);
			// Subscribed once the list is set up: the handler resets the corpus's own assignment.
			cbUseProjectDefaults.CheckedChanged += cbUseProjectDefaults_CheckedChanged;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			corpusSettingsResourceControl.OnActivated();
			corpusProjectResourceReg.ListChanged += corpusProjectResourceReg_ListChanged;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			corpusSettingsResourceControl.OnDeactivated();
			corpusProjectResourceReg.ListChanged -= corpusProjectResourceReg_ListChanged;
			base.OnClosing(e);
		}

		private void corpusProjectResourceReg_ListChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
		{
			// Once the corpus leaves the list, project defaults no longer apply to it.
			if (changeEvent == ProjectResourceRegistry.ResourceChangeEvent.RemovedFromList)
			{
				cbUseProjectDefaults.Checked = false;
			}
		}

		private void cbUseProjectDefaults_CheckedChanged(object sender, EventArgs e)
		{
			if (cbUseProjectDefaults.Checked)
			{
				// Reset to the project defaults before disabling, so the disabled view shows what applies.
				corpusSettingsResourceControl.OnDefaultProjectSettingsIsUsed();
				corpusSettingsResourceControl.Enabled = false;
			}
			else
			{
				corpusSettingsResourceControl.Enabled = true;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void showHelp()
		{
			HelpHelper.ShowHelp("Select-LiveDocs-settings.html");
		}
	}
}
