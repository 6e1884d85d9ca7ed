namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// How many resources of a type may be associated (ResourceTypeInfo.AssociationMultiplicity).
	/// ProjectResourceRegistry checks Single and MultipleWithPrimary; the names of 147's resource
	/// controls and of the handlers stand for the registry's kind they are used with.
	/// </summary>
	public enum ResourceAssociationMultiplicity
	{
		NotApplicable,
		DontCare,
		Single,
		Multiple,
		MultipleWithPrimary,
		Composite,
		One = Single,
		OneResource = Single,
		ZeroOrOne = Single,
		OnePerObject = Single,
		Many = Multiple,
		OnePerObjectModeratedWithPrimary = MultipleWithPrimary,
		ProjectToMultiple = MultipleWithPrimary
	}
}
