namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// How many resources of a type may be associated (ResourceTypeInfo.AssociationMultiplicity).
	/// </summary>
	public enum ResourceAssociationMultiplicity
	{
		NotApplicable,
		DontCare,
		Single,
		One,
		OneResource,
		ZeroOrOne,
		Multiple,
		Many,
		MultipleWithPrimary,
		OnePerObject,
		OnePerObjectModeratedWithPrimary,
		ProjectToMultiple,
		Composite
	}
}
