using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common.Framework.Modules;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.TranslationEnvironment.TMPlugin;

namespace RentaZo.Project.GlobalSettings
{
	/// <summary>
	/// Options page of the TM plugins (no part holds it; written from its caller, GlobalSettingsForm, which shows it when
	/// TMPluginManager has plugins): whether the grid looks the plugins up, and which plugins are enabled
	/// (the disabled ones are kept in LookupSettings.TMPluginDisabledPlugins, as TMPluginManager reads them).
	/// </summary>
	[DesignerCategory("UserControl")]
	public class TMAddinSettingsControl : ConfigPageBase2
	{
		private readonly CheckBox cbUseTMPlugins = new CheckBox { AutoSize = true, Dock = DockStyle.Top, Text = "Perform TM plugin lookups while working in the translation grid" };
		private readonly CheckedListBox lbPlugins = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, FormattingEnabled = true };
		private readonly Button btnOptions = new Button { Dock = DockStyle.Bottom, Text = "Plugin options..." };

		public TMAddinSettingsControl()
		{
			lbPlugins.Format += (s, e) => e.Value = ((TMPluginPluginInfo)e.ListItem).Director.FriendlyName;
			Controls.Add(lbPlugins);
			Controls.Add(btnOptions);
			Controls.Add(cbUseTMPlugins);
			cbUseTMPlugins.CheckedChanged += (s, e) => setChanged();
			lbPlugins.ItemCheck += (s, e) => setChanged();
			btnOptions.Click += (s, e) => (lbPlugins.SelectedItem as TMPluginPluginInfo)?.Director.ShowOptionsForm(FindForm());
		}

		protected override bool onInit()
		{
			cbUseTMPlugins.Checked = LookupSettings.Instance.TMPluginGridLookup;
			lbPlugins.Items.Clear();
			foreach (TMPluginPluginInfo info in TMPluginManager.Instance.Directors)
				lbPlugins.Items.Add(info, info.Enabled);
			return true;
		}

		protected override bool onApply()
		{
			LookupSettings.Instance.TMPluginGridLookup = cbUseTMPlugins.Checked;
			if (LookupSettings.Instance.TMPluginDisabledPlugins == null)
				LookupSettings.Instance.TMPluginDisabledPlugins = new List<string>();
			for (int i = 0; i < lbPlugins.Items.Count; i++)
			{
				var info = (TMPluginPluginInfo)lbPlugins.Items[i];
				bool enabled = lbPlugins.GetItemChecked(i);
				if (info.Enabled == enabled) continue;
				info.Enabled = enabled;
				((IModuleEx)info.Director).PluginEnabled = enabled;
				LookupSettings.Instance.TMPluginDisabledPlugins.Remove(info.Director.PluginID);
				if (!enabled) LookupSettings.Instance.TMPluginDisabledPlugins.Add(info.Director.PluginID);
				TMPluginManager.Instance.PluginEnableStateChanged(info);
			}
			LookupSettings.Instance.Save();
			return true;
		}
	}
}
