namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// The working area a remote query result belongs to (<see cref="RemoteQueryResult{T}"/>). The desktop
	/// API's RemoteResourceManager (167), its only caller, makes a new one for each result and uses no
	/// member of it.
	/// </summary>
	public class WorkingArea
	{
	}
}
