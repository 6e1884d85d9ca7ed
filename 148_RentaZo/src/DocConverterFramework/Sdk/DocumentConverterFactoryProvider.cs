namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Provides a <see cref="IDocumentConverterFactory"/>.
    /// </summary>
    public class DocumentConverterFactoryProvider
    {
        /// <summary>
        /// Gets or sets an <see cref="IDocumentConverterFactory"/>.
        /// </summary>
        public static IDocumentConverterFactory Instance { get; set; }
    }
}
