using System;
using System.Drawing;
using System.Windows.Forms;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls
{
	/// <summary>
	/// Server picker: an editable list of recent servers and a select button. The list, the address rules and the
	/// events come from ServerConnectHelper; selecting (button or Enter) validates the typed server and raises
	/// ServerSelected, and ServerChanged when another server is chosen.
	/// </summary>
	public class ServerConnectControl : UserControl
	{
		public delegate bool ServerSelectedDelegate(string serverAddress);
		public delegate void ServerChangedDelegate(string serverAddress);

		public event ServerSelectedDelegate ServerSelected;

		public static event ServerChangedDelegate ServerChanged
		{
			add { ServerConnectHelper.ServerChanged += value.Invoke; }
			remove { ServerConnectHelper.ServerChanged -= value.Invoke; }
		}

		private readonly ComboBox cmbServer = new ComboBox();
		private readonly Button btnRefresh = new Button();
		private readonly ServerConnectHelper helper;

		public ServerConnectControl()
		{
			btnRefresh.Text = "...";
			btnRefresh.Width = 30;
			btnRefresh.Dock = DockStyle.Right;
			btnRefresh.Click += btnRefresh_Click;
			cmbServer.Dock = DockStyle.Fill;
			cmbServer.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) SelectServer(); };
			Controls.Add(cmbServer);
			Controls.Add(btnRefresh);
			Height = cmbServer.Height;
			if (DesignHelper.IsDesigning())
				return;
			helper = new ServerConnectHelper();
			helper.ServerSelected += address => ServerSelected != null && ServerSelected(address);
			helper.ServerItemsChanged += fillServers;
			fillServers();
		}

		public static bool ValidateHostAddress(string urlOfServer)
		{
			return ServerConnectHelper.ValidateHostAddress(urlOfServer);
		}

		/// <summary>"local client" for My Computer.</summary>
		public string ServerAddress
		{
			get { return helper?.ServerAddress; }
			set
			{
				if (helper == null)
					return;
				helper.ServerAddress = value;
				cmbServer.Text = helper.ServerAddress == "local client" ? ServerConnectHelper.MY_COMPUTER_STR_LOCALIZED : helper.ServerAddress;
			}
		}

		public bool RemoteEnabled
		{
			get { return helper != null && helper.RemoteEnabled; }
			set { if (helper != null) helper.RemoteEnabled = value; }
		}

		public bool RemoteEnabledForFreeEdition
		{
			get { return helper != null && helper.RemoteEnabledForFreeEdition; }
			set { if (helper != null) helper.RemoteEnabledForFreeEdition = value; }
		}

		public bool ShowLanguageTerminal
		{
			get { return helper != null && helper.ShowLanguageTerminal; }
			set { if (helper != null) helper.ShowLanguageTerminal = value; }
		}

		public bool ShowMyComputer
		{
			get { return helper != null && helper.ShowMyComputer; }
			set { if (helper != null) helper.ShowMyComputer = value; }
		}

		/// <summary>Selects the server in the box (see ServerConnectHelper.SelectServer); an invalid one is marked red.</summary>
		public void SelectServer()
		{
			if (helper == null)
				return;
			helper.ServerText = cmbServer.Text;
			helper.SelectServer();
			cmbServer.BackColor = helper.BackColor;
			cmbServer.Text = helper.ServerText;
		}

		/// <summary>Applies the picker options: My Computer, remote servers (also for the free edition), the preferred server.</summary>
		public void Initialize(ServerSelector.ServerSelectorConfig config)
		{
			ShowMyComputer = config.IsMyComputerIncluded;
			RemoteEnabled = config.IsRemoteEnabled;
			RemoteEnabledForFreeEdition = config.IsRemoteEnabledForFreeEdition;
			if (!string.IsNullOrEmpty(config.PreferedServerUrl))
				ServerAddress = config.PreferedServerUrl;
		}

		/// <summary>Stops listening to the server list (the form calls it when it closes).</summary>
		public void UnInit()
		{
			if (helper != null)
				helper.UnsubscribeFromEvents();
		}

		public void btnRefresh_Click(object sender, EventArgs e)
		{
			SelectServer();
		}

		private void fillServers()
		{
			string text = cmbServer.Text;
			cmbServer.Items.Clear();
			cmbServer.Items.AddRange(helper.Servers.ToArray());
			cmbServer.Text = text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && helper != null)
				helper.UnsubscribeFromEvents();
			base.Dispose(disposing);
		}
	}
}
