namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Configuration options for filter. Option names should be defined here and module should use this
    /// class to query options.
    /// </summary>
    public class FilterConfigOptions
    {
        /// <summary>
        /// Option key that filters look up to read the TransPDF switch.
        /// </summary>
        public static readonly string DisableTransPDF = "disable-transpdf";
    }
}
