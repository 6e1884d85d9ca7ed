using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.QA;
using RentaZo.QAInterfaces;

namespace RentaZo.Project.GlobalSettings
{
	/// <summary>
	/// Options page of the QA add-ins (no part holds it; written from its caller, GlobalSettingsForm, which shows it when
	/// QAAddinManager has plugins): whether add-in QA runs, and which add-ins take part in it (QAAddinManager's settings).
	/// </summary>
	[DesignerCategory("UserControl")]
	public class QAAddinSettingsControl : ConfigPageBase2
	{
		private readonly CheckBox cbAddinQAEnabled = new CheckBox { AutoSize = true, Dock = DockStyle.Top, Text = "Use QA add-ins" };
		private readonly CheckedListBox lbPlugins = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

		public QAAddinSettingsControl()
		{
			lbPlugins.Format += (s, e) => e.Value = ((PluginDirector)e.ListItem).FriendlyName;
			Controls.Add(lbPlugins);
			Controls.Add(cbAddinQAEnabled);
			cbAddinQAEnabled.CheckedChanged += (s, e) => setChanged();
			lbPlugins.ItemCheck += (s, e) => setChanged();
		}

		protected override bool onInit()
		{
			cbAddinQAEnabled.Checked = QAAddinManager.Instance.Settings.AddinQAEnabled;
			lbPlugins.Items.Clear();
			foreach (PluginDirector plugin in QAAddinManager.Instance.Plugins)
				lbPlugins.Items.Add(plugin, QAAddinManager.Instance.IsPluginEnabled(plugin.PluginID, false));
			return true;
		}

		protected override bool onApply()
		{
			QAAddinManager.Instance.Settings.AddinQAEnabled = cbAddinQAEnabled.Checked;
			for (int i = 0; i < lbPlugins.Items.Count; i++)
			{
				var plugin = (PluginDirector)lbPlugins.Items[i];
				QAAddinManager.Instance.SetPluginEnabledState(plugin.PluginID, false, lbPlugins.GetItemChecked(i));
			}
			QAAddinManager.Instance.SaveSettings();
			return true;
		}
	}
}
