using System;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Holds a resource exclusively and raises ResourceReleased when it lets it go.
	/// </summary>
	public interface IResourceExclusivelyLockedHandler
	{
		Guid ResourceGuid { get; }

		event EventHandler ResourceReleased;
	}
}
