namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// What a resource of a type is associated with (ResourceTypeInfo.AssociationType).
	/// ProjectResourceRegistry knows two kinds: One (the project itself) and PerLanguageOrOtherObject.
	/// The other names, which handlers and 147's resource controls use, stand for one of them:
	/// Project goes with the project-wide overloads, the rest with the per-language ones.
	/// </summary>
	public enum ResourceAssociationType
	{
		None,
		One,
		PerLanguageOrOtherObject,
		Project = One,
		Selectable = PerLanguageOrOtherObject,
		ResourceBook = PerLanguageOrOtherObject,
		LanguageBased = PerLanguageOrOtherObject,
		Unassociated = PerLanguageOrOtherObject,
		Benchmark = PerLanguageOrOtherObject,
		Independent,
		Solution
	}
}
