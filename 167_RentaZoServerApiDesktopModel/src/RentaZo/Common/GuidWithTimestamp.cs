using System.ServiceModel;

namespace RentaZo.Common
{
	/// <summary>
	/// A GUID pointing to an object version specified by a timestamp.
	/// </summary>
	public partial class GuidWithTimestamp
	{

	}
}
