using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.PreviewFramework.ExternalPreview;

namespace RentaZo.Project.GlobalSettings
{
	/// <summary>
	/// Options page of the external preview tools (no part holds it; written from its caller, GlobalSettingsForm):
	/// whether preview tools run at all, and which registered tools are enabled (PreviewToolSettings).
	/// </summary>
	[DesignerCategory("UserControl")]
	public class PreviewToolSettingsControl : ConfigPageBase2
	{
		private readonly CheckBox cbPreviewToolsEnabled = new CheckBox { AutoSize = true, Dock = DockStyle.Top, Text = "Enable external preview tools" };
		private readonly CheckedListBox lbTools = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

		public PreviewToolSettingsControl()
		{
			lbTools.Format += (s, e) => e.Value = ((RegisteredPreviewToolSettings)e.ListItem).PreviewToolName;
			Controls.Add(lbTools);
			Controls.Add(cbPreviewToolsEnabled);
			cbPreviewToolsEnabled.CheckedChanged += (s, e) => setChanged();
			lbTools.ItemCheck += (s, e) => setChanged();
		}

		protected override bool onInit()
		{
			cbPreviewToolsEnabled.Checked = PreviewToolSettings.Instance.PreviewToolsEnabled;
			lbTools.Items.Clear();
			foreach (RegisteredPreviewToolSettings tool in PreviewToolSettings.Instance.GetPreviewTools())
				lbTools.Items.Add(tool, tool.Enabled);
			return true;
		}

		protected override bool onApply()
		{
			for (int i = 0; i < lbTools.Items.Count; i++)
			{
				var t = (RegisteredPreviewToolSettings)lbTools.Items[i];
				bool enabled = lbTools.GetItemChecked(i);
				if (t.Enabled == enabled) continue;
				PreviewToolSettings.Instance.UpdatePreviewToolSettings(new RegisteredPreviewToolSettings(t.PreviewToolId, t.PreviewToolName,
					t.PreviewToolDescription, t.AutoStartupCommand, t.PreviewPartIdRegex, t.RequiresWebPreviewBaseUrl, t.ContentComplexity,
					t.RequiredProperties, enabled, t.AutoStartup, t.AcceptFocusChangeEvents));
			}
			PreviewToolSettings.Instance.PreviewToolsEnabled = cbPreviewToolsEnabled.Checked;
			return true;
		}
	}
}
