namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Enum for flag types
    /// </summary>
    public enum FlagType
    {
        /// <summary>
        /// The numeric values are explicit; keep them stable when adding flags.
        /// </summary>
        BFlag = 0,
        IFlag = 1,
        TFlag = 2,
        FFlag = 3,
        RFlag = 4,
        YFlag = 5,
        NotSet = 6
    }
}
