using System;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Where a resource lives: My Computer or one of the recently used servers, picked in a drop-down.
	/// ServerUrl is empty for My Computer. The choice is locked while an existing resource is modified or when the
	/// owner does not allow changing it. Written from its callers (the resource property and creation forms).
	/// </summary>
	public class ResourceLocationControl : UserControl
	{
		private readonly ComboBox cbLocation = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
		private bool userCanChangeSelection = true;
		private bool isModifying;

		public ResourceLocationControl()
		{
			Controls.Add(cbLocation);
			cbLocation.Items.Add(Defines.MyComputerLocalized ?? Defines.MyComputerUrl);
			cbLocation.SelectedIndex = 0;
			cbLocation.SelectedIndexChanged += (s, e) => OnLocationChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler OnLocationChanged;

		public string ServerUrl
		{
			get { return cbLocation.SelectedIndex <= 0 ? string.Empty : (string)cbLocation.SelectedItem; }
			set
			{
				if (Defines.IsMyComputerUrl(value))
				{
					cbLocation.SelectedIndex = 0;
					return;
				}
				if (!cbLocation.Items.Contains(value))
				{
					cbLocation.Items.Add(value);
				}
				cbLocation.SelectedItem = value;
			}
		}

		public bool UserCanChangeSelection
		{
			get { return userCanChangeSelection; }
			set
			{
				userCanChangeSelection = value;
				if (value)
				{
					foreach (string url in UserApplicationData.Instance.RecentServers.Strings.Where(u => !cbLocation.Items.Contains(u)))
					{
						cbLocation.Items.Add(url);
					}
				}
				updateEnabled();
			}
		}

		public void SetIsModifying(bool isModifying)
		{
			this.isModifying = isModifying;
			updateEnabled();
		}

		private void updateEnabled()
		{
			cbLocation.Enabled = userCanChangeSelection && !isModifying;
		}
	}
}
