/*
 * Validates the address typed into a ServerSelectorLogic, applies it and raises the outcome
 * events. SelectAndLoginServer first maps the text through the edition and configuration rules to
 * a trimmed url or "local client", then lets ServerChangedValidating veto the change and stores
 * the address. A remote address then goes through a syntax check, a desktop API probe and a
 * connection check. A failure colors the text as an error and raises InvalidServerSelected, while
 * success can add the url to the recent list and raises ServerSelected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls.ServerSelector;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using RentaZo.Common;
using RentaZo.Security;
using Bridarix.Utils;
using RentaZo.Common.Activation;
using RentaZo.Utils.Gui;
using System.Windows.Forms.Layout;
using RentaZo.Activator.Common;
using RentaZo.Common.WCFCommunication.Compatibility;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;


namespace RentaZo.Controls
{
	/// <summary>
	/// It is a helper class that can validates and handles the selected 
	/// address in a server selector.
	/// </summary>
	public class ServerSelectorLoginHelper
	{
		public class Colors
		{
			public static readonly Color Normal = Color.Black;
			public static readonly Color Error = Color.IndianRed;
		}

		private ServerSelectorLogic serverSelector;

		public ServerSelectorLoginHelper(ServerSelectorLogic serverSelector)
		{
			this.serverSelector = serverSelector;
		}

		public event ServerSelectedDelegate ServerSelected;

		public event InvalidServerSelectedDelegate InvalidServerSelected;

		public event ServerChangedValidatingDelegate ServerChangedValidating;

		public delegate void ServerChangedDelegate(string serverAddress);
		public delegate bool ServerChangedValidatingDelegate(string oldValue, string newValue);

		public delegate bool ServerSelectedDelegate(string serverAddress);
		public delegate void InvalidServerSelectedDelegate(string serverAddress);

		public static bool ValidateHostAddress(string urlOfServer)
		{
			if (!Uri.TryCreate("http://" + urlOfServer, UriKind.Absolute, out _))
			{
				return false;
			}

			TryToDiscoverDesktopApi(urlOfServer);

			bool checkConnectionResult = ClientSessionManagerLogic.ValidateServerConnection(urlOfServer);

			return checkConnectionResult;
		}

		/// <summary>
		/// Both services are resolved from the dependency container on first use and reused
		/// afterwards.
		/// </summary>
		private static readonly System.Lazy<IDesktopApiConnector> desktopApiConnector = new System.Lazy<IDesktopApiConnector>(
			() => RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IDesktopApiConnector>());

		private static readonly System.Lazy<IApiClientConnectionConfiguration> desktopApiConfigurable = new System.Lazy<IApiClientConnectionConfiguration>(
			() => RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IApiClientConnectionConfiguration>());

		/// <summary>
		/// Runs TryAddServer on a worker task and waits up to the configured API client timeout.
		/// The task is not cancelled on timeout, and any exception, including one from the task,
		/// yields false.
		/// </summary>
		private static bool TryToDiscoverDesktopApi(string urlOfServer)
		{
			try
			{
				bool isApiServer = false;
				Task<bool> checkTask = Task.Run(() => desktopApiConnector.Value.TryAddServer(urlOfServer, true));
				// If the wait times out, the server is treated as not being an API server.
				if (!checkTask.Wait(desktopApiConfigurable.Value.RentaZoApiClientTimeout))
					return false;
				isApiServer = checkTask.Result;
				return isApiServer;
			}
			catch (Exception)
			{
				return false;
			}
		}

        /// <summary>
        /// Null or empty gives an empty string, and my-computer urls become the localized name.
        /// GetNonLocalizedServerUrl below maps them to the fixed "local client" text instead.
        /// </summary>
        public static string GetDisplayedServerUrl(string url)
		{
			if (string.IsNullOrEmpty(url)) 
				return string.Empty;
            return Defines.IsMyComputerUrl(url) ? Defines.MyComputerLocalized : url;
        }

        public static string GetNonLocalizedServerUrl( string url )
		{
			if( string.IsNullOrEmpty( url ) )
				return string.Empty;
			return Defines.IsMyComputerUrl( url ) ? "local client" : url;
		}
		/// <summary>
		/// Select the server specified by the dialog's text field. May
		/// switch dialog state to "local client" without
		/// asking for confirmation.
		/// </summary>
		/// <param name="addUrlToRecentList">If true, the selected server is added to the server database.</param>
		public void SelectAndLoginServer(bool addUrlToRecentList)
		{
			string url = validateServerAddressByConfig(ServerText);

			// A false result vetoes the change, and with several handlers only the last one's
			// result counts. The box is then reset to the current address and nothing else
			// changes.
			if (ServerChangedValidating != null &&
				!ServerChangedValidating(serverSelector.ServerAddress, url))
			{
				ServerText = serverSelector.ServerAddress;
				return;
			}

			serverSelector.TextColor = Colors.Normal;
			// The address is stored before the checks, so a remote address that fails them stays
			// ServerAddress and is shown in the error color.
			serverSelector.ServerAddress = url;

            // Validation and the events both use the normalized url.
            if (!(Defines.IsMyComputerUrl(url)) && !ValidateHostAddress(url))
            {
                serverSelector.TextColor = Colors.Error;
                if (InvalidServerSelected != null)
                {
                    InvalidServerSelected(url);
                }
                return;
            }

            // Only local addresses or remote ones that passed the checks reach the recent list and
            // ServerSelected.
            if (addUrlToRecentList)
                RecentServerManager.Instance.AddServer(url);

            fireServerSelectedEvent(url);
        }

		#region Tools

		/// <summary>
		/// Writes go through GetDisplayedServerUrl, so a my-computer address shows up localized.
		/// </summary>
		private string ServerText
		{
			get { return serverSelector.ServerText; }
			set { serverSelector.ServerText = GetDisplayedServerUrl(value); }
		}

		/// <summary>
		/// Returns "local client" or the trimmed url. Null stays null, and IsMyComputerUrl gets the
		/// untrimmed text.
		/// </summary>
		private string validateServerAddressByConfig(string url)
		{
			string trimmedUrl = url == null ? url : url.Trim();
			Edition serverEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Server));

			// True when no server edition is activated, or when the strongest one is Free or lower
			// and remote use is not enabled for the free edition.
			bool isEditionCorpCal =
				serverEdition == null ||
				(serverEdition.EditionType <= Edition.EditionTypes.Free &&
					!serverSelector.Configuration.IsRemoteEnabledForFreeEdition);

			bool isMyComputer = Defines.IsMyComputerUrl(url);
			// In that case, with a permanent CAL configured, a remote address survives only if the
			// user reclaims the license in the form, after which all rules run again. Otherwise
			// "local client" is returned.
			if (isEditionCorpCal && Application.ActivationChecker.PermanentCALConfigured)
			{
				//Edition corp-cal but local exists!! it is faulty!
				if (!isMyComputer && Application.ActivationChecker.ShowReclaimCALLicenseForm())
				{
					// The license was reclaimed, so validate the address again
					return validateServerAddressByConfig(url);
				}
				else
					return "local client";
			}
			
			// Without that case, remote needs IsRemoteEnabled. Example: typed " srv1 " gives
			// "local client" when IsRemoteEnabled is false and "srv1" when it is true.
			if (!serverSelector.Configuration.IsRemoteEnabled || isMyComputer)
			{
				return "local client";
			}
			return trimmedUrl;

		}

		#endregion

		#region Private Event Handlers

		/// <summary>
		/// ServerSelected returns bool, but the result is discarded here.
		/// </summary>
		private void fireServerSelectedEvent(string serverAddress)
		{
			if (ServerSelected != null)
			{
				ServerSelected(serverAddress);
			}
		}

		#endregion
	}
}
