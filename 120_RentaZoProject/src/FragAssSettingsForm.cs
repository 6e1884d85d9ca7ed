using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.GlobalSettings;

namespace RentaZo.Project
{
	/// <summary>
	/// The fragment assembly settings of pre-translation: the global settings page's FragAssSettingsControl
	/// in a dialog; OK stores the values in the user settings (TheFragmentAssemblySettings), where the
	/// pre-translation options take them from. Written from its callers (PreTranslateForm, the
	/// pre-translate and statistics dialog's view model); no part holds it.
	/// </summary>
	internal class FragAssSettingsForm : Form
	{
		private readonly FragAssSettingsControl fragAssSettingsControl = new FragAssSettingsControl { Dock = DockStyle.Fill };

		public FragAssSettingsForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("FragAssSettingsForm.Title");
			fragAssSettingsControl.SetSettings(TheFragmentAssemblySettings.GetSettings());
			DialogButtons.Add(this, fragAssSettingsControl).Click += (s, e) => TheFragmentAssemblySettings.SetSettings(fragAssSettingsControl.GetSettings());
			Width = 480;
			Height = 360;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
