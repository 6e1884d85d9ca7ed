namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// What a resource of a type is associated with (ResourceTypeInfo.AssociationType).
	/// </summary>
	public enum ResourceAssociationType
	{
		None,
		One,
		PerLanguageOrOtherObject,
		Project,
		Selectable,
		ResourceBook,
		LanguageBased,
		Independent,
		Unassociated,
		Solution,
		Benchmark
	}
}
