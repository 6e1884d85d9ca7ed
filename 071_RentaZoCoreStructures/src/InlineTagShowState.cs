namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Explicit values let the state be stored or compared numerically; Filtered sits at 2, between
    /// Medium and Long.
    /// </summary>
    public enum InlineTagShowState
    {
        Short = 0,
        Medium = 1,
        Filtered = 2,
        Long = 3,
        // The name 062's segment converter uses for the short, simple form.
        ShowAsSimple = Short,
        // 022's InlineTagEqualityComparer: the placeholder form, used there only to learn whether a tag is special.
        PlaceholderText = Short,
    }
}
