namespace RentaZo.DocConverters.SRT
{
    /// <summary>
    /// Controls when a BOM should be written in exported SRT.
    /// </summary>
    public enum WriteBomMode
    {
        /// <summary>
        /// Write a BOM if the imported file had one.
        /// </summary>
        SameAsImport,

        /// <summary>
        /// Write a BOM regardless of charset.
        /// </summary>
        Write,

        /// <summary>
        /// Never write a BOM.
        /// </summary>
        DoNotWrite,
    }
}
