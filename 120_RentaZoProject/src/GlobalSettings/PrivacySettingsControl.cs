using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.GlobalSettings
{
	/// <summary>
	/// Options page on privacy (no part holds it; written from its caller, GlobalSettingsForm): whether usage data is
	/// collected, the choice the telemetry settings window stores in TelemetryCollectionSettings.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class PrivacySettingsControl : ConfigPageBase2
	{
		private readonly CheckBox cbTelemetryEnabled = new CheckBox { AutoSize = true, Dock = DockStyle.Top, Text = "Send anonymous usage data" };

		public PrivacySettingsControl()
		{
			Controls.Add(cbTelemetryEnabled);
			cbTelemetryEnabled.CheckedChanged += (s, e) => setChanged();
		}

		protected override bool onInit()
		{
			cbTelemetryEnabled.Checked = TelemetryCollectionSettings.Instance.EnabledState.ToTelemetryCollectionEnabledState() == TelemetryCollectionEnabledState.Enabled;
			return true;
		}

		protected override bool onApply()
		{
			TelemetryCollectionSettings.Instance.EnabledState = TelemetryCollectionEnabledStateHelper.Serialize(
				cbTelemetryEnabled.Checked ? TelemetryCollectionEnabledState.Enabled : TelemetryCollectionEnabledState.Disabled);
			TelemetryCollectionSettings.Save();
			return true;
		}
	}
}
