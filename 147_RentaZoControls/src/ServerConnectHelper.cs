/*
 * Keeps the list of recent servers a user can pick from and checks a typed server entry before
 * storing it as the current address. The recent list comes from the user settings and uses the
 * "local client" marker for this computer and Language Terminal URLs for that service;
 * updateServerItems turns these into the shown labels, hiding entries whose option is off.
 * SelectServer checks the text, asks ServerSelected handlers to accept it, moves the entry to the
 * front of the recent list, rebuilds Servers and raises ServerChanged when the address differs
 * from the last accepted one. Changes to Language Terminal preferences add or remove that entry
 * through a static subscription that UnsubscribeFromEvents ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Bridarix.Utils;
using System.Collections.Specialized;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Client;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls
{
	#region ServerConnectHelper
	public class ServerConnectHelper
	{
		/// <summary>
		/// Label shown in Servers and ServerText in place of Language Terminal URLs; it matches the
		/// literal that updateLanguageTerminalUrl and SelectServer store in the recent list.
		/// </summary>
		public static readonly string LANGUAGE_TERMINAL_STR;
		public static readonly string MY_COMPUTER_STR_LOCALIZED;

		#region Delegates
		public delegate bool ServerSelectedDelegate(string serverAddress);
		public delegate void ServerChangedDelegate(string serverAddress);
		public delegate void InvalidServerSelectedDelegate(string serverAddress);
		#endregion

		#region Events
		public event ServerSelectedDelegate ServerSelected;
		/// <summary>
		/// Static, so a handler added once hears address changes from every instance whose
		/// RaiseSeverChangedEvent is true.
		/// </summary>
		public static event ServerChangedDelegate ServerChanged;
		public event Action ServerItemsChanged;
		public event InvalidServerSelectedDelegate InvalidServerSelected;
		#endregion

		#region Public Fields
		public class Colors
		{
			public static readonly Color Normal = Color.White;
			public static readonly Color Error = Color.IndianRed;
		}
		#endregion

		#region Properties
		public Color BackColor { get; set; }
		public bool RemoteEnabled { get; set; }
		public bool RemoteEnabledForFreeEdition { get; set; }
		public List<string> Servers => servers;
		public string ServerText { get; set; }
		#endregion

		#region Fields
		private string lastUsedServerAddress = string.Empty;
		List<string> servers = new List<string>();
		private bool raiseSeverChangedEvent = true;
		private bool isLTSessionAvailable;
		/// <summary>
		/// Taken from user settings in the constructor; updateServerItems,
		/// updateLanguageTerminalUrl and updateMyComputerUrl do nothing while it is null.
		/// </summary>
		private StringRecentList serverListMRU;
		private string serverAddress;
		private bool showLanguageTerminal;
		private bool showMyComputer;
		#endregion

		#region ServerConnectHelper Methods
		static ServerConnectHelper()
		{
			// In the designer both labels stay null, and the ServerAddress setter does nothing.
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			LANGUAGE_TERMINAL_STR = "Language Terminal";
			MY_COMPUTER_STR_LOCALIZED = RentaZoResourceManager.Instance.GetResFxString("Location.MyComputer");
		}

		public ServerConnectHelper()
		{
			RemoteEnabled = true;

			this.serverListMRU = Application.UserSettings.UserApplicationData.Instance.RecentServers;

			updateMyComputerUrl();

			LanguageTerminalPreferencesManager.UserDataChanged += this.onLTConfigChange;
			// The session check must come before updateLanguageTerminalUrl, which adds or removes
			// the entry from isLTSessionAvailable. showMyComputer is still false here, so
			// updateMyComputerUrl above changes nothing.
			this.checkLTSession();
			updateLanguageTerminalUrl();
			this.updateServerItems();
		}

		/// <summary>
		/// Validate host address of server.
		/// </summary>
		/// <param name="urlOfServer">url</param>
		/// <returns>return true, if url is valid ; false otherwise</returns>
		public static bool ValidateHostAddress(string urlOfServer)
		{
			Uri validateUri;
			if (!Uri.TryCreate("http://" + urlOfServer, UriKind.Absolute, out validateUri))
			{
				return false;
			}

			return RentaZo.Security.ClientSessionManagerLogic.ValidateServerConnection(urlOfServer, true);
		}


		public string ServerAddress
		{
			get
			{
				// Turns the localized My Computer label, or an empty address, back into the "local
				// client" marker, but only while My Computer is shown.
				if (this.showMyComputer && (string.IsNullOrEmpty(this.serverAddress) || this.serverAddress.Equals(MY_COMPUTER_STR_LOCALIZED)))
				{
					return "local client";
				}

				return this.serverAddress;
			}
			set
			{
				if (DesignHelper.IsDesigning())
				{
					return;
				}

				string newAddress = value;

				if (value != null)
				{
					newAddress = value.Trim();
				}

				var verifiedEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
				// Forces this computer when remote use is off, no Client edition is activated, or
				// the edition ranks below TeamLocal and free editions may not connect remotely.
				if (!this.RemoteEnabled || verifiedEdition == null || (verifiedEdition.EditionType < Edition.EditionTypes.TeamLocal && !this.RemoteEnabledForFreeEdition))
				{
					this.serverAddress = MY_COMPUTER_STR_LOCALIZED;
				}
				else if (this.showMyComputer && string.Equals(newAddress, "local client"))
				{
					this.serverAddress = MY_COMPUTER_STR_LOCALIZED;
				}
				else
				{
					this.serverAddress = newAddress;
				}
			}
		}
		public bool ShowLanguageTerminal
		{
			get
			{
				return this.showLanguageTerminal && this.isLTSessionAvailable;
			}
			set
			{
				this.showLanguageTerminal = value;
				this.updateLanguageTerminalUrl();
				this.updateServerItems();
			}
		}
		public bool ShowMyComputer
		{
			get
			{
				return this.showMyComputer;
			}
			set
			{
				this.showMyComputer = value;
				this.updateMyComputerUrl();
				this.updateServerItems();
			}
		}

		//Update servers.
		private void updateServerItems()
		{
			// Rebuilds Servers in recent-list order. Hidden marker entries are skipped rather than
			// removed, so they return when their option is turned on again.
			servers.Clear();

			if (serverListMRU == null)
			{
				return;
			}

			foreach (string url in serverListMRU.Strings)
			{
				if (url == "local client")
				{
					if (this.showMyComputer)
					{
						servers.Add(MY_COMPUTER_STR_LOCALIZED);
					}
				}
				else if (Defines.IsLanguageTerminalUrl(url))
				{
					if (this.ShowLanguageTerminal)
					{
						servers.Add(LANGUAGE_TERMINAL_STR);
					}
				}
				else
					servers.Add(url);
			}
			this.onServerItemsChanged();
		}
		private void onServerItemsChanged()
		{
			if (this.ServerItemsChanged != null)
			{
				this.ServerItemsChanged();
			}
		}
		/// <summary>
		/// Select a server.
		/// </summary>
		public void SelectServer()
		{
			this.BackColor = Colors.Normal;

			if (this.ServerText != null)
			{
				this.ServerText = this.ServerText.Trim();
			}

			if (string.IsNullOrEmpty(this.ServerText))
			{
				return;
			}

			// The same edition rule as the ServerAddress setter, applied to the typed text before
			// it is checked.
			var verifiedEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
			if (!this.RemoteEnabled || verifiedEdition == null || (verifiedEdition.EditionType < Edition.EditionTypes.TeamLocal && !this.RemoteEnabledForFreeEdition))
			{
				this.ServerText = MY_COMPUTER_STR_LOCALIZED;
			}

			if (Defines.IsLanguageTerminalUrl(this.ServerText))
			{
				this.ServerText = LANGUAGE_TERMINAL_STR;
			}

			// The two labels match without regard to case and skip the connection check; any other
			// text must pass ValidateHostAddress or the field is marked in red.
			if (string.Equals(this.ServerText, MY_COMPUTER_STR_LOCALIZED, StringComparison.InvariantCultureIgnoreCase)
				|| string.Equals(this.ServerText, ServerConnectHelper.LANGUAGE_TERMINAL_STR, StringComparison.InvariantCultureIgnoreCase)
				|| ValidateHostAddress(this.ServerText))
			{
				// Written to the field directly, so the setter's trimming and edition rule are not
				// applied a second time.
				this.serverAddress = this.ServerText;

				// With no handler, or one that returns false, the recent list, Servers and the
				// last used address stay unchanged.
				if (this.ServerSelected != null && this.ServerSelected(this.ServerAddress))
				{
					// we consider the connection to a particular server used by rentaZo as valid, if those underlying functions will return successfully.
					int indexInsert;
					if (this.ServerAddress != "local client" && !Defines.IsLanguageTerminalUrl(this.ServerAddress))
					{
						// A hidden marker at the front of the recent list has to stay there, so
						// the address is inserted after it by hand; the oldest entry is removed
						// first when the list is full.
						if (serverListMRU.Strings.Count > 0 && (!this.showMyComputer && serverListMRU.Strings[0] == "local client" || (!this.ShowLanguageTerminal && Defines.IsLanguageTerminalUrl(serverListMRU.Strings[0]))))
						{
							serverListMRU.Strings.Remove(this.ServerAddress);
							if (serverListMRU.Strings.Count >= serverListMRU.MaxItems)
							{
								serverListMRU.Strings.RemoveAt(serverListMRU.Strings.Count - 1);
							}

							// Counts the hidden leading markers, e.g. ["local client", LT URL,
							// "a"] with both hidden gives 1 + 1 = 2, so the address goes in after
							// both.
							indexInsert = (!this.showMyComputer && serverListMRU.Count > 0 && serverListMRU.Strings[0] == "local client" ? 1 : 0)
							+ (!this.ShowLanguageTerminal && serverListMRU.Count > 1 && Defines.IsLanguageTerminalUrl(serverListMRU.Strings[1]) ? 1 : 0);
							serverListMRU.Strings.Insert(indexInsert, this.ServerAddress);
						}
						else
						{
							serverListMRU.AddAndSetLast(this.ServerAddress);
						}
					}
					else if (this.ShowLanguageTerminal && Defines.IsLanguageTerminalUrl(this.ServerAddress))
					{
						serverListMRU.AddAndSetLast("Language Terminal");
					}
					else
					{
						serverListMRU.AddAndSetLast("local client");
					}

					this.updateServerItems();

					// Only a successful selection updates lastUsedServerAddress; reselecting the
					// same server raises no ServerChanged.
					bool areServersDifferent = lastUsedServerAddress != serverAddress;

					lastUsedServerAddress = serverAddress;

					if (areServersDifferent)
					{
						fireServerChangedEvent();
					}
				}
			}
			else
			{
				this.BackColor = Colors.Error;
				if (this.InvalidServerSelected != null)
				{
					this.InvalidServerSelected(this.ServerText);
				}
			}
		}

		public bool RaiseSeverChangedEvent
		{
			get
			{
				return this.raiseSeverChangedEvent;
			}
			set
			{
				this.raiseSeverChangedEvent = value;
			}
		}
		#endregion

		#region Methods
		private void onLTConfigChange()
		{
			bool wasLTSessionAvailable = this.isLTSessionAvailable;
			this.checkLTSession();
			// Rebuilds the entries only when the session state changes, so unrelated preference
			// changes leave Servers unchanged.
			if (wasLTSessionAvailable != this.isLTSessionAvailable)
			{
				this.updateLanguageTerminalUrl();
				this.updateServerItems();
			}
		}

		private bool checkForLanguageTerminalUrl(IEnumerable<string> stringCollection)
		{
			foreach (string item in stringCollection)
			{
				if (Defines.IsLanguageTerminalUrl(item))
				{
					return true;
				}
			}
			return false;
		}

		private void checkLTSession()
		{
			try
			{
				this.isLTSessionAvailable = JWTManager.Current.HasStoredCredential();
			}
			catch
			{
				// Any failure while reading the stored credential counts as no session, which
				// hides the Language Terminal entry.
				this.isLTSessionAvailable = false;
			}
		}

		private void fireServerChangedEvent()
		{
			if (ServerConnectHelper.ServerChanged != null && this.RaiseSeverChangedEvent)
			{
				ServerConnectHelper.ServerChanged(this.ServerAddress);
			}
		}

		private void updateLanguageTerminalUrl()
		{
			if (serverListMRU == null)
			{
				return;
			}

			if (isLTSessionAvailable)
			{
				// Checks by URL test, so an existing Language Terminal URL counts and no second
				// entry is added; without a session only the literal label is removed.
				if (!checkForLanguageTerminalUrl(serverListMRU.Strings))
				{
					serverListMRU.AddAndSetLast("Language Terminal");
				}
			}
			else
			{
				serverListMRU.Remove("Language Terminal");
			}
		}

		private void updateMyComputerUrl()
		{
			if (serverListMRU == null)
			{
				return;
			}

			if (showMyComputer)
			{
				// Appends the marker at the end if it is missing; turning My Computer off leaves
				// it in the list and updateServerItems hides it.
				if (!serverListMRU.Strings.Contains("local client"))
				{
					serverListMRU.Strings.Add("local client");
				}
			}
		}

		public void UnsubscribeFromEvents()
		{
			// The preferences event is static and keeps a reference to this instance until this is
			// called.
			LanguageTerminalPreferencesManager.UserDataChanged -= this.onLTConfigChange;
		}
		#endregion
	}
	#endregion
}
