using System.Collections.ObjectModel;

namespace RentaZo.Common.Security
{
	/// <summary>
	/// The permissions of an object, as the server hands them over (e.g. to restore them on a re-created resource).
	/// This class does not have a DataContract attribute itself, because all its descendant classes need it.
	/// </summary>
	public class IObjectPermissionDetailsCollection : Collection<IObjectPermissionDetails>
	{
	}
}
