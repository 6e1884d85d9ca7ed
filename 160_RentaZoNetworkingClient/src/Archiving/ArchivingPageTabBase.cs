using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;

namespace RentaZo.Networking.Client.Archiving
{
	/// <summary>
	/// Base of the tabs of the server's archiving settings (held by no part; written from its caller,
	/// LTArchiveSettingsTabControl). A tab shows the server's AutoArchiveSettings, writes the user's changes
	/// into data and refreshes its save button, which is enabled while data differs from what the server holds;
	/// the button saves data on the server through ServerArchivingAgent.
	/// </summary>
	public abstract class ArchivingPageTabBase : UserControl
	{
		/// <summary>The settings the tab edits.</summary>
		protected AutoArchiveSettings data;

		/// <summary>The settings as the server holds them (null until loaded).</summary>
		private AutoArchiveSettings savedData;

		private ServerArchivingAgent agent;

		/// <summary>Shows the settings in the tab's controls.</summary>
		protected abstract void setData(AutoArchiveSettings data);

		protected abstract Button SaveButton { get; }

		/// <summary>
		/// Loads the server's settings and shows them.
		/// </summary>
		public async Task LoadSettings(string serverAddress)
		{
			agent = new ServerArchivingAgent(serverAddress);
			savedData = await agent.GetAutoArchiveSettings() ?? AutoArchiveSettings.CreateDefault();
			data = savedData.Clone();
			setData(data);
			RefreshSaveButton();
		}

		/// <summary>
		/// Enables the save button while the edited settings differ from the saved ones.
		/// </summary>
		protected void RefreshSaveButton()
		{
			SaveButton.Enabled = agent != null && data != null && !data.Equals(savedData);
		}

		protected async void btnSave_Click(object sender, EventArgs e)
		{
			if (agent == null || data == null)
				return;
			SaveButton.Enabled = false;
			try
			{
				await agent.SaveAutoArchiveSettings(data);
				savedData = data.Clone();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			RefreshSaveButton();
		}
	}
}
