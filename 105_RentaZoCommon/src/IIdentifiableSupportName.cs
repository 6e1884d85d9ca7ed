namespace RentaZo.Common
{
	/// <summary>
	/// A resource described by its Guid and its name (resource infos, registries).
	/// </summary>
	public interface IIdentifiableSupportName : IIdentifiable, ISupportName
	{
	}
}
