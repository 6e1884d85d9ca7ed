using System.ServiceModel;
using RentaZo.Common.Security;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Provides basic resource filtering information.
	/// The server must filter according to all non-empty properties of this class.
	/// </summary>
	public partial class BasicResourceFilterInfo
	{
	}
}
