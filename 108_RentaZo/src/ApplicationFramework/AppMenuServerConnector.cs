/*
 * Drives a combo box and a select button that choose a server address, backed by the
 * recent-servers list from UserApplicationData. Entries are stored as the literal "local client"
 * but shown as the localized "my computer" text, and ServerAddress converts between the two.
 * Choosing with the button, with the Enter key or through an outside ServerConnectControl change
 * ends in refreshData, which dispatches a "SelectServer" command and records the choice in the
 * recent list. When the strongest activated edition is missing or below RubyProject, the address
 * is forced to the local client.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils.GUI;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using DesignHelper = RentaZo.Common.DesignHelper;


namespace RentaZo.ApplicationFramework
{
	public class AppMenuServerConnector
	{
		ComboBox cmbAppMenuMRUList;
		SimpleButton btnAppMenuSelect;
		StringRecentList serverListMRU;
		/// <summary>
		/// This is the localized display text for the local client, read once in the constructor;
		/// the combo shows it wherever the list holds "local client".
		/// </summary>
		String MY_COMPUTER_STR;

		// event
		public event EventHandler SelectedServerChanged;

		private bool showMyComputer = false;
	
		public AppMenuServerConnector(ComboBox cmbAppMenuMRUList, SimpleButton btnAppMenuSelect)
		{
			this.cmbAppMenuMRUList = cmbAppMenuMRUList;
			this.btnAppMenuSelect = btnAppMenuSelect;

			this.cmbAppMenuMRUList.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.cmbAppMenuMRUList.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.cmbAppMenuMRUList.MaxDropDownItems = 10;
			this.cmbAppMenuMRUList.KeyDown += new KeyEventHandler(cbMRUList_KeyDown);
			this.cmbAppMenuMRUList.TextChanged += new EventHandler(cbMRUList_TextChanged);
			this.btnAppMenuSelect.Click += new EventHandler(btnSelect_Click);

			this.MY_COMPUTER_STR = RentaZoResourceManager.Instance.GetResFxString("Location.MyComputer", null);

			serverListMRU = UserApplicationData.Instance.RecentServers;
			this.updateServerMRUCombo();
		
			ServerConnectControl.ServerChanged += new ServerConnectControl.ServerChangedDelegate(ServerConnectControl_ServerChanged);
		}

		public String ServerAddress
		{
			get
			{
				// The getter writes the trimmed text back into the combo box, which can raise
				// TextChanged, so every read of ServerAddress has this side effect.
				cmbAppMenuMRUList.Text = cmbAppMenuMRUList.Text.Trim();
				
				if (cmbAppMenuMRUList.Text.Equals(MY_COMPUTER_STR))
					return "local client";

				return cmbAppMenuMRUList.Text;
			}
			set
			{
				// The change event compares the displayed text before and after, so setting "local
				// client" while the my-computer text is already shown raises nothing.
				string serverAddressBefore = cmbAppMenuMRUList.Text;

				Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Ruby));
				// With no edition or one below RubyProject, value is ignored and the local client
				// is shown.
				if (edition == null || edition.EditionType < Edition.EditionTypes.RubyProject)
				{
					// yellow edition, means can not work on server so use local client
					cmbAppMenuMRUList.Text = MY_COMPUTER_STR;
				}
				else if (string.Equals(value, "local client"))
				{
					cmbAppMenuMRUList.Text = MY_COMPUTER_STR;
				}
				else
					cmbAppMenuMRUList.Text = value;

				if (serverAddressBefore != cmbAppMenuMRUList.Text && SelectedServerChanged != null)
					SelectedServerChanged(this, new EventArgs());

			}
		}

		public bool ShowMyComputer
		{
			get
			{
				return showMyComputer;
			}
			set
			{
				if (this.showMyComputer != value)
				{
					// initialize "my computer" position every time it is shown, but only when this is not design time
					if (value && !DesignHelper.IsDesigning() && !serverListMRU.Strings.Contains("local client"))
					{
						serverListMRU.Strings.Add("local client");
						updateServerMRUCombo();
					}

				}

				// The flag is stored even when the entry already exists or the designer is active;
				// only the list addition is skipped.
				this.showMyComputer = value;
			}
		}

		private void updateServerMRUCombo()
		{
			// set combobox items
			cmbAppMenuMRUList.Items.Clear();
			// Items are cleared before the null check, so a missing list leaves the combo empty.
			if (serverListMRU == null) return;

			foreach (string serverName in serverListMRU.Strings)
			{
				if (serverName == "local client")
					cmbAppMenuMRUList.Items.Add(MY_COMPUTER_STR);
				else
					cmbAppMenuMRUList.Items.Add(serverName);
			}
			
			// set combobox selection
			if (serverListMRU.Count > 0)
			{
				// The first list entry becomes the displayed text, for example ["local client",
				// "srv1"] shows the my-computer text.
				if (serverListMRU.Strings[0] == "local client")
					cmbAppMenuMRUList.Text = MY_COMPUTER_STR;
				else
					cmbAppMenuMRUList.Text = serverListMRU.Strings[0];
			}
		}

		private void refreshData()
		{
			// The command is dispatched before validation, and ValidateHostAddress only decides
			// whether the address enters the recent list and the combo is rebuilt.
			CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand("SelectServer", ServerAddress, true);

			if (ServerAddress != "local client")
			{
				if (!ServerConnectControl.ValidateHostAddress(ServerAddress))
					return;

				serverListMRU.AddAndSetLast(ServerAddress);
				this.updateServerMRUCombo();
			}
			else
			{
				this.serverListMRU.AddAndSetLast("local client");
				this.updateServerMRUCombo();
			}
		}

		private void ServerConnectControl_ServerChanged(String serverAddress)
		{
			// Invoke runs the delegate on the main window's thread and waits for it, so the combo
			// box is touched on that thread; AppModel.Instance must already be set.
			AppModel.Instance.MainWindow.Invoke(new MethodInvoker(
			delegate
			{
				Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Ruby));
				if (edition == null || edition.EditionType < Edition.EditionTypes.RubyProject)
				{
					// yellow edition: always local client
					ServerAddress = "local client";
				}
				else
					ServerAddress = serverAddress;
				refreshData();
			}));
		}

		private void btnSelect_Click(object sender, EventArgs e)
		{
			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Ruby));
			// Only a low or missing edition rewrites the address here; otherwise refreshData uses
			// whatever text is typed in the combo.
			if (edition == null || edition.EditionType < Edition.EditionTypes.RubyProject)
				ServerAddress = "local client";

			this.refreshData();
		}


		private void cbMRUList_TextChanged(object sender, EventArgs e)
		{
			// enable/disable the select button
			btnAppMenuSelect.Enabled = !String.IsNullOrEmpty(cmbAppMenuMRUList.Text);
		}

		private void cbMRUList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				refreshData();
			}
		}
	}
}
