using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Controls.ServerSelector {
	/// <summary>
	/// Singleton over the user's recent-server list; "local client" is kept in the list so the
	/// local computer is always offered.
	/// </summary>
	public class RecentServerManager {
		public delegate void RecentServerListChangedHandler( bool selectMyComputerIfChanged );
		public event RecentServerListChangedHandler RecentServerListChanged;

		private static readonly RecentServerManager instance = new RecentServerManager();
		public static RecentServerManager Instance { get { return instance; } }

		StringRecentList serverListMRU;

		public RecentServerManager() {
			serverListMRU = UserApplicationData.Instance.RecentServers;
			if( this.addRequiredServers() ) {
				UserApplicationData.Instance.saveUserAppData();
			}
		}

		public List<string> GetServerList( ServerSelectorConfig config ) {
			Edition currEdition = ActivationHandler.GetStrongestEdition( new Product( Product.ProductTypes.prRentaZo ) );
			// No edition, or any edition below Professional, counts as free.
			bool isNowFreeEdition = (currEdition == null) || (currEdition.EditionType < Activator.Common.Edition.EditionTypes.Professional);
			var servers = new List<string>();
			if( serverListMRU != null ) {
				foreach( string serverUrl in serverListMRU.Strings ) {
					var isMyCompUrl = Defines.IsMyComputerUrl( serverUrl );
					if( !config.IsMyComputerIncluded && isMyCompUrl ) {
						continue;
					}
					if( !config.IsRemoteEnabled && !isMyCompUrl ) {
						continue;
					}
					if( !config.IsRemoteEnabledForFreeEdition && isNowFreeEdition && !isMyCompUrl ) {
						continue;
					}
					servers.Add( serverUrl );
				}
				// The preferred server is moved to the front only if it survived the filters;
				// otherwise the list keeps its MRU order.
				if( servers.Contains( config.PreferedServerUrl ) ) {
					servers.Remove( config.PreferedServerUrl );
					servers.Insert( 0, config.PreferedServerUrl );
				}
			}
			return servers;
		}

		/// <summary>
		/// Do not call this method: use SelectedServerManager's corresponding one instead.
		/// </summary>
		/// <param name="serverAddress">Server address to add.</param>
		public void AddServer( string serverAddress ) {
			// convert to local client always;
			if( Defines.IsMyComputerUrl( serverAddress ) )
				serverAddress = "local client";

			// insert the required servers
			bool hasAdded = this.addRequiredServers();

			// insert the server in the last position
			if( serverListMRU.Strings[ 0 ] != serverAddress )
				hasAdded = true;
			// Runs even when nothing changed, so the address is reordered, but settings are saved
			// and listeners told only when hasAdded is true.
			serverListMRU.AddAndSetLast( serverAddress );

			if( hasAdded ) {
				this.fireServerChangedEvent();
				// we added new servers, save user settings
				UserApplicationData.Instance.saveUserAppData();
			}
		}

		/// <summary>
		/// Do not call this method: use SelectedServerManager's corresponding one instead.
		/// </summary>
		/// <param name="serverAddress">Server to remove.</param>
		public void RemoveServer( string serverAddress ) {
			// it could only be an API server, so we completely ignore everything 
			// that happens related to the my computer server, _even if the error
			// says it cannot be removed_ and leave the selected server unchanged;
			// as this is really a rare exception...
			if( Defines.IsMyComputerUrl( serverAddress ) ) {
				// Returns before any change or event, so the selected server stays as it is.
				return;
			}

			// Unknown addresses are ignored without raising an event.
			if( !serverListMRU.Strings.Contains( serverAddress ) ) {
				// server is not in the list, we don't raise any event
				return;
			}

			// we removed a server, one that's in the list, so we fire the event
			// with true, so the currently selected server is replaced to "my computer"
			serverListMRU.Remove( serverAddress );
			// Passing true asks listeners to switch the selection to the local computer, since the
			// removed server may have been selected.
			fireServerChangedEvent( true );
		}

		/// <summary>
		/// Make sure the required servers are in the list
		/// </summary>
		bool addRequiredServers() {
			// Returns true only when "local client" had to be added, so callers know to save.
			bool hasAdded = false;
			// make sure that local client is in the list!!!
			if( !serverListMRU.Strings.Contains( "local client" ) ) {
				hasAdded = true;
				serverListMRU.AddAndSetLast( "local client" );
			}
			return hasAdded;
		}

		void fireServerChangedEvent( bool selectMyComputerIfChanged = false ) {
			// Null when nobody has subscribed.
			if( RecentServerListChanged != null ) {
				RecentServerListChanged( selectMyComputerIfChanged );
			}
		}
	}
}
