namespace RentaZo.Languages
{
    /// <summary>
    /// Numeric values follow declaration order; the loader parses these names from JSON text.
    /// </summary>
    public enum SpaceUsage
    {
        RequiredNormal = 0,
        RequiredNonBreaking = 1,
        NoSpaceAllowed = 2,
        NoRestriction = 3,
        // Space rules the newer QA checkers (quotation marks, spaces around tags, space symbols) test for.
        Always,
        Never,
        Space,
        Required,
        Optional,
        Forbiddeb,
        NoMatter,
        MustBeOnlyOne,
        HasToBeNoSpace,
        PreferConjoiningSpace
    }
}
