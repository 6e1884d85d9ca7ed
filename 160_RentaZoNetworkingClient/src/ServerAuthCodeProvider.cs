/*
 * Looks up auth codes for function numbers through each server's main config manager and caches
 * them in a static table keyed by server URL and then by function number. The first request for a
 * URL fetches four codes in one call. Any other number is fetched on its own and added to that
 * URL's entry. IsMagical reads the code for 4610 through the same path.
 */
using System.Collections.Generic;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;


namespace RentaZo.Networking.Client
{
	public class ServerAuthCodeProvider : IServerAuthCodeProvider
	{
		public enum MagicEnum
		{
			Magical = 4610
		}

		private static ServerAuthCodeProvider _instance;

		private ServerAuthCodeProvider()
		{
		}

		public static ServerAuthCodeProvider Instance
		{
			get
			{
				if( _instance == null )
				{
					_instance = new ServerAuthCodeProvider();
				}
				return _instance;
			}
		}

		#region IServerAuthCodeProvider Members

		private static Dictionary< string, Dictionary< int, int > > serverAuthCodes = new Dictionary<string, Dictionary<int,int>>();
		/// <summary>
		/// Returns Auth code for funcNum at given server.
		/// The returned AuthCode is cached, so subsequent calls with the same parameters will not invoke Server WCF call.
		/// </summary>
		public int GetServerAuthCode( int funcNum, string serverURL )
		{
			var serverMainConfigMgr = RemotingObjectFactory.GetServerMainConfigManager( serverURL );
			if( serverMainConfigMgr == null )
			{
				// With no config manager the result is 0 and nothing is cached, so a later call
				// tries the lookup again.
				return 0;
			}
			if( !serverAuthCodes.ContainsKey( serverURL ) )
			{
				Dictionary< int, int > ac = new Dictionary< int, int >( 4 );
				int[] authCodes = serverMainConfigMgr.GetServerAuthCodes( new int[] { 4000, 4200, 4400, 4610 } );
				// The returned array is read by position, so it must follow the order of the
				// requested numbers.
				ac.Add( 4000, authCodes[0] );
				ac.Add( 4200, authCodes[1] );
				ac.Add( 4400, authCodes[2] );
				ac.Add( 4610, authCodes[3] );
				serverAuthCodes.Add( serverURL, ac );
			}
			if( !serverAuthCodes[serverURL].ContainsKey( funcNum ) )
			{
				serverAuthCodes[serverURL].Add( funcNum, serverMainConfigMgr.GetServerAuthCode( funcNum ) );
			}
			return serverAuthCodes[serverURL][funcNum];
		}

		public bool IsMagical( string serverURL )
		{
			return GetServerAuthCode( (int)MagicEnum.Magical, serverURL ) == 1;
		}

		#endregion
	}
}
