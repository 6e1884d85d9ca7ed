using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using ResMgr = RentaZo.Common.RentaZoResourceManager;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Select TM settings form.
	/// </summary>
	public partial class SelectTMSettingsForTMForm : Form
	{
		#region Private fields

		/// <summary>
		/// The project's resource registry for TMs.
		/// </summary>
		ProjectResourceRegistry tmProjectResourceReg;

		/// <summary>
		/// The TM's GUID.
		/// </summary>
		Guid tmGuid;
		
		#endregion

		#region Constructor & init

		/// <summary>
		/// Init a new <see cref="SelectTMSettingsForTMForm"/> instance.
		/// </summary>
		/// <param name="tmProjectResourceReg">The project's resource registry for TMs.</param>
		/// <param name="tmGuid">The TM's GUID.</param>
		/// <param name="serverProjectMode">Whether this is a server project that was opened from rentaZo Locally.</param>
		/// <param name="serverUrl">The URL of the rentaZo server having this project.</param>
		public SelectTMSettingsForTMForm(ProjectResourceRegistry tmProjectResourceReg, Guid tmGuid, bool serverProjectMode, string serverUrl)
		{
			this.tmProjectResourceReg = tmProjectResourceReg;
			this.tmGuid = tmGuid;

			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			tmSettingsResourceControl.DisplayMode = ResourceControlDisplayMode.NoToolbars;
			tmSettingsResourceControl.ServerURL = serverUrl;

			tmSettingsResourceControl.SetSpecialFilteredForTMOperation(tmProjectResourceReg, tmGuid, serverProjectMode, serverUrl);

			// Defaults are in use when the registry holds no entries for this TM's GUID; the
			// handler that enables or disables the settings control runs even when Checked already
			// has that value. It needs the registry set on the settings control just above.
			bool useProjectDefaults = tmProjectResourceReg.Count(tmGuid.ToString()) == 0;
			if (cbUseProjectDefaults.Checked == useProjectDefaults)
				cbUseProjectDefaults_CheckedChanged(cbUseProjectDefaults, EventArgs.Empty);
			else
				cbUseProjectDefaults.Checked = useProjectDefaults;
			// Texts are set a second time because the filtered setup above can add controls that
			// still need localizing.
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			tmSettingsResourceControl.OnActivated();
			// The handler is subscribed on load and removed on closing, so a closed form does not
			// keep receiving registry events.
			tmProjectResourceReg.ListChanged += new ProjectResourceRegistry.ResourceRegistryChangedHandler(tmProjectResourceReg_ListChanged);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			tmSettingsResourceControl.OnDeactivated();
			// A new delegate with the same target and method removes the one added in OnLoad.
			tmProjectResourceReg.ListChanged -= new ProjectResourceRegistry.ResourceRegistryChangedHandler(tmProjectResourceReg_ListChanged);
			base.OnClosing(e);
		}

		void tmProjectResourceReg_ListChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
		{
			// TM removed from the list
			if (changeEvent == ProjectResourceRegistry.ResourceChangeEvent.RemovedFromList && objectId == tmGuid.ToString())
			{
				// Once the TM leaves the list, project defaults no longer apply to it, so the
				// settings control is re-enabled.
				this.cbUseProjectDefaults.Checked = false;
			}
		}

		private void cbUseProjectDefaults_CheckedChanged(object sender, EventArgs e)
		{
			if (cbUseProjectDefaults.Checked)
			{
				// The control is reset to the project defaults before being disabled, so the
				// disabled view shows the values that actually apply.
				this.tmSettingsResourceControl.OnDefaultProjectSettingsIsUsed();
				this.tmSettingsResourceControl.Enabled = false;
			}
			else
			{
				this.tmSettingsResourceControl.Enabled = true;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void SelectTMSettingsForTMForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				showHelp();
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			showHelp();
		}

		/// <summary>
		/// Shows the help page.
		/// </summary>
		private void showHelp()
		{
			HelpHelper.ShowHelp("Select-TM-settings.html");
		}
	}
}
