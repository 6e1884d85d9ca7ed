namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// A resource as the desktop API's RemoteResourceManager (167) hands it out: the type parameter of
	/// GetAllResources/GetAllResourcesPage and of <see cref="RemoteQueryResult{T}"/>. Written from those
	/// callers, which use no member of it.
	/// </summary>
	public interface IResource
	{
	}
}
