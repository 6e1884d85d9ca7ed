using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;

namespace RentaZo.Project.GlobalSettings
{
	/// <summary>
	/// The automatic update settings inside the Updates and news page (no part holds it; written from its caller,
	/// UpdatesNewsControl): whether the program looks for updates and whether it installs them by itself.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class AutoUpdateSettingsControl : ConfigPageBase2
	{
		private readonly CheckBox cbAutoUpdateEnabled = new CheckBox { AutoSize = true, Dock = DockStyle.Top, Text = "Check for updates automatically" };
		private readonly CheckBox cbAutoInstall = new CheckBox { AutoSize = true, Dock = DockStyle.Top, Text = "Install updates automatically" };
		private AutoUpdateSettings settings;

		public AutoUpdateSettingsControl()
		{
			Controls.Add(cbAutoInstall);
			Controls.Add(cbAutoUpdateEnabled);
			cbAutoUpdateEnabled.CheckedChanged += (s, e) => { cbAutoInstall.Enabled = cbAutoUpdateEnabled.Checked; setChanged(); };
			cbAutoInstall.CheckedChanged += (s, e) => setChanged();
		}

		protected override bool onInit()
		{
			settings = AutoUpdateSettings.ReadFromFile();
			cbAutoUpdateEnabled.Checked = settings.AutoUpdateEnabled;
			cbAutoInstall.Checked = settings.AutoUpdateAutoInstall;
			cbAutoInstall.Enabled = settings.AutoUpdateEnabled;
			return true;
		}

		protected override bool onApply()
		{
			if (settings == null) settings = AutoUpdateSettings.ReadFromFile();
			settings.AutoUpdateEnabled = cbAutoUpdateEnabled.Checked;
			settings.AutoUpdateAutoInstall = cbAutoInstall.Checked;
			AutoUpdateSettings.SaveToFile(settings);
			return true;
		}
	}
}
