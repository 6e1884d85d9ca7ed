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
        NoRestriction = 3
    }
}
