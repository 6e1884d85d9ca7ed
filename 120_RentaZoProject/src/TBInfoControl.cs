using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common.Framework.Modules;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Termbase.TBAddin;

namespace RentaZo.Project
{
	/// <summary>
	/// One installed terminology plugin in TBAddinSettingsControl's list (no part holds it; written from that caller):
	/// its icon, name and copyright, a check box that enables or disables it (kept in LookupSettings.TBDisabledPlugins,
	/// as TBAddinManager reads it) and a button that opens the plugin's own options.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class TBInfoControl : UserControl
	{
		private readonly TBAddinInfo info;

		public TBInfoControl(TBAddinInfo info)
		{
			this.info = info;
			Height = 60;
			Margin = new Padding(3);
			BackColor = Color.White;
			var icon = new PictureBox { Image = info.Director.DisplayIcon, SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(4, 4), Size = new Size(48, 48) };
			var cbEnabled = new CheckBox { Text = info.Director.FriendlyName, Checked = info.Enabled, AutoSize = true, Location = new Point(60, 4) };
			var lbCopyright = new Label { Text = info.Director.CopyrightText, AutoSize = true, Location = new Point(60, 26) };
			var btnOptions = new Button { Text = "Options...", Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(90, 24) };
			btnOptions.Location = new Point(Width - btnOptions.Width - 4, 4);
			cbEnabled.CheckedChanged += (s, e) => setEnabled(cbEnabled.Checked);
			btnOptions.Click += (s, e) => info.Director.ShowOptionsForm(FindForm());
			Controls.AddRange(new Control[] { icon, cbEnabled, lbCopyright, btnOptions });
		}

		private void setEnabled(bool enabled)
		{
			info.Enabled = enabled;
			((IModuleEx)info.Director).PluginEnabled = enabled;
			List<string> disabled = LookupSettings.Instance.TBDisabledPlugins ?? (LookupSettings.Instance.TBDisabledPlugins = new List<string>());
			disabled.Remove(info.Director.PluginID);
			if (!enabled) disabled.Add(info.Director.PluginID);
			LookupSettings.Instance.Save();
		}
	}
}
