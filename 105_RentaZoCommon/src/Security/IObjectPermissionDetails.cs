namespace RentaZo.Common.Security
{
	/// <summary>
	/// One permission entry on an object (who, which permission, until when); the entries themselves are
	/// built where the security types are (ObjectPermissionDetails).
	/// </summary>
	public interface IObjectPermissionDetails
	{
	}
}
