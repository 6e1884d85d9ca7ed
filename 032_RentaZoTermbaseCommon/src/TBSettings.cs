using System;

using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Object with various settings concerning the operation of the TBManager
	/// It needs to be stored with the TBManager.
	/// </summary>
	[Serializable( )]
	public class TBSettings
	{
		#region methods

		/// <summary>
		/// There are no fields yet, so a fresh instance is a full copy.
		/// </summary>
		public TBSettings Clone( )
		{
			TBSettings result = new TBSettings( );

			return result;
		}

		#endregion
	}
}
