namespace RentaZo.DocConverters.MSWord
{
    /// <summary>
    /// Types of excluded styles
    /// </summary>
    public enum ExludedStyleType
    {
        /// <summary>
        /// None means the style is not excluded.
        /// </summary>
        None,
        Internal,
        External
    }
}
