/*
 * Shows one machine-translation plugin as a row with an enable box, its icon and name, and a
 * configure link, and keeps the plugin's enabled state and the lookup settings in step with that
 * box. The constructor records whether the plugin started enabled and preferred, so Undo can later
 * restore both. Checking the box goes through configurePlugin when the plugin is not yet
 * configured or activated, and otherwise through enablePlugin; unchecking goes to disablePlugin.
 * Both enable and disable save LookupSettings and raise PluginChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.MTInterfaces;
using Bridarix.Utils.GUI;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using Bridarix.Utils.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common.Framework.Modules;
using IModule = RentaZo.Addins.Common.Framework.IModule;
using IModuleEx = RentaZo.Addins.Common.Framework.IModuleEx;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;

namespace RentaZo.Project.Dialogs
{
	[RentaZoLocalized]
	public partial class StWizMTInfoControl : UserControl
	{
		/// <summary>
		/// Raised after enablePlugin or disablePlugin has changed the plugin's state and saved the
		/// settings; the argument is the row that changed.
		/// </summary>
		public delegate void PluginChangedHandler(StWizMTInfoControl mtInfoControl);
		public event PluginChangedHandler PluginChanged;
		private IPluginDirector mtDirector;
		private MTPluginInfo mtInfo;
		/// <summary>
		/// Taken in the constructor, before any user change, so Undo has a state to return to.
		/// </summary>
		private bool wasEnabled;
		private bool wasPreferred;
		/// <summary>
		/// Both fonts derive from lblMTName's font and are made once, so SetPreferred only swaps
		/// references; Dispose releases them.
		/// </summary>
		private Font notPreferredFont, preferredFont;

		public StWizMTInfoControl(MTPluginInfo mtInfo)
		{
			this.InitializeComponent();
			// At design time only the layout is built and no plugin data is read.
			if (DesignHelper.IsDesigning()) return;

			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			this.notPreferredFont = new Font(this.lblMTName.Font, FontStyle.Regular);
			this.preferredFont = new Font(this.lblMTName.Font, FontStyle.Bold);

			this.mtInfo = mtInfo;
			this.mtDirector = mtInfo.Director;

			this.lblMTName.Text = this.mtDirector.FriendlyName;
			// The icon passes through the 32x32 image list, so pctLogo shows it at index 0 at the
			// list's size.
			imgList.Images.Add(this.mtDirector.DisplayIcon);
			pctLogo.Image = imgList.Images[0];

			// The handlers are attached only at the end of the constructor, so setting the box
			// here does not start enabling.
			this.wasEnabled = this.chkEnabled.Checked = mtInfo.Enabled;
			this.wasPreferred = LookupSettings.Instance.MTPreferredPlugin == this.mtInfo.Director.PluginID;

			if (((IModuleEx)mtInfo.Director).PluginConfigured) this.lblNotConfigured.Visible = false;

			this.SetPreferred();

			this.chkEnabled.CheckedChanged += new EventHandler(this.chkEnabled_CheckedChanged);
			this.lnkConfigure.Click += new EventHandler(this.lnkConfigure_Click);
		}

		/// <summary>
		/// Bolds the name when this plugin's ID equals the stored preferred plugin; since
		/// enablePlugin makes its plugin preferred, other rows go back to regular only when this is
		/// called on them.
		/// </summary>
		public void SetPreferred()
		{
			if (LookupSettings.Instance.MTPreferredPlugin != this.mtInfo.Director.PluginID) this.lblMTName.Font = this.notPreferredFont;
			else this.lblMTName.Font = this.preferredFont;
		}

		public void Undo()
		{
			// A plugin that was on but is now off is enabled again, through its options form if it
			// is not configured or activated; one that was off but is now on is disabled.
			if (this.wasEnabled && !this.mtInfo.Enabled)
			{
				if (!((IModuleEx)this.mtInfo.Director).PluginConfigured || !((IModule)this.mtInfo.Director).IsActivated) this.configurePlugin();
				else this.enablePlugin();
			}
			else if (!this.wasEnabled && this.mtInfo.Enabled)
			{
				this.disablePlugin();
			}
			// Only a plugin that was preferred at the start writes the preference back; otherwise
			// the value left by a later enablePlugin stays.
			if (this.wasPreferred)
			{
				LookupSettings.Instance.MTPreferredPlugin = this.mtInfo.Director.PluginID;
				LookupSettings.Instance.Save();
			}
		}

		private void chkEnabled_CheckedChanged(object sender, EventArgs e)
		{
			// A plugin that is not configured or not activated cannot be enabled yet: its options
			// form opens first, and the box is unchecked again if the setup fails.
			if (this.chkEnabled.Checked)
			{
				if (!((IModuleEx)this.mtInfo.Director).PluginConfigured || !((IModule)this.mtInfo.Director).IsActivated) this.configurePlugin();
				else this.enablePlugin();
			}
			else if (!this.chkEnabled.Checked) this.disablePlugin();
		}

		private void lnkConfigure_Click(object sender, EventArgs e)
		{
			this.configurePlugin();
		}

		private void configurePlugin()
		{
			// After the options form returns, the plugin is checked again; if it is still not
			// activated and configured, the box is cleared, which re-enters
			// chkEnabled_CheckedChanged and reaches disablePlugin, which returns at once while the
			// plugin is off.
			this.mtDirector.ShowOptionsForm(this.ParentForm);
			if (((IModule)this.mtInfo.Director).IsActivated && ((IModuleEx)this.mtInfo.Director).PluginConfigured)
			{
				this.enablePlugin();

				this.lblNotConfigured.Visible = false;
			}
			else this.chkEnabled.Checked = false;
		}

		private void enablePlugin()
		{
			// Setting chkEnabled.Checked below fires CheckedChanged again; this early return ends
			// that second call, because Enabled is already true by then.
			if (this.mtInfo.Enabled) return;
			if (((IModule)this.mtInfo.Director).IsActivated && ((IModuleEx)this.mtInfo.Director).PluginConfigured)
			{
				this.mtInfo.Enabled = true;
				this.chkEnabled.Checked = true;

				// The reverse of disablePlugin: the ID leaves the disabled list and the plugin's
				// own flag is set.
				LookupSettings.Instance.MTDisabledPlugins.Remove(this.mtInfo.Director.PluginID);
				((IModuleEx)this.mtInfo.Director).PluginEnabled = true;

				// Enabling also makes this plugin preferred and turns on MTGridLookup.
				LookupSettings.Instance.MTPreferredPlugin = this.mtInfo.Director.PluginID;

				LookupSettings.Instance.MTGridLookup = true;
				// No global MT manager is told (210's MTManager is built nowhere): the build's MT reads the MT settings
				// resource, which 210's MTLegacySettingsMigrator fills from these settings at start.
				LookupSettings.Instance.Save();
				if (this.PluginChanged != null) this.PluginChanged(this);
			}
		}

		private void disablePlugin()
		{
			// Keeps a repeated uncheck from adding the ID twice or saving again.
			if (!this.mtInfo.Enabled) return;

			this.mtInfo.Enabled = false;

			LookupSettings.Instance.MTDisabledPlugins.Add(this.mtInfo.Director.PluginID);
			((IModuleEx)this.mtInfo.Director).PluginEnabled = false;
			LookupSettings.Instance.Save();
			if (this.PluginChanged != null) this.PluginChanged(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);

			this.notPreferredFont.Dispose();
			this.preferredFont.Dispose();
		}
	}
}
