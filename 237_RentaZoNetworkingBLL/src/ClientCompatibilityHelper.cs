using System.Collections.Generic;
using RentaZo.Security.Server;
using RentaZo.Activator.Common;
using RentaZo.Common;

namespace RentaZo.Networking.BLL
{
	internal static class ClientCompatibilityHelper
	{
		public enum CompatibleFunction
		{
			LiveDocs,
			DesktopDocs
		}

		static Dictionary<CompatibleFunction, RentaZoVersion> expectedClientVersion;

		static ClientCompatibilityHelper()
		{
			expectedClientVersion = new Dictionary<CompatibleFunction, RentaZoVersion>();
			expectedClientVersion.Add( CompatibleFunction.DesktopDocs, new RentaZoVersion( 4, 5, 64 ) );
			// A null minimum means no check is made for this function.
			expectedClientVersion.Add( CompatibleFunction.LiveDocs, null ); // same as the server version anyway
		}

		/// <summary>
		/// Returns quietly when the function has no entry or a null minimum; otherwise a "rentaZo"
		/// client below the minimum gets an exception.
		/// </summary>
		public static void AssertCompatibility( CompatibleFunction f )
		{
			RentaZoVersion ver;
			if( !expectedClientVersion.TryGetValue( f, out ver ) )
				return;

			// if it's null, it's the same version as the server is
			if( ver == null )
				return;

			// if this is a rentaZo client and its version is too low to support  this function, raise an exception.
			if( Session.Current.ClientAppName == "rentaZo" && !Session.Current.ClientVersion.IsVersionMinimum( ver ) )
			{
				// Clients at 4.5.64 or later receive the typed exception; older ones get a
				// resource-keyed UserException instead.
				if( Session.Current.ClientVersion.IsVersionMinimum( new RentaZoVersion( 4, 5, 64 ) ) )
					throw new IncompatibleClientException();
				else
					throw new UserException( ExceptionMessageSources.Server, "Server.IncompatibleClientException", (System.Exception)null );
			}
		}
	}
}
