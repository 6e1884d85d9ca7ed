namespace RentaZo.Controls.Dictation.Interfaces
{
    /// <summary>
    /// Provides information about the product.
    /// </summary>
    public interface IProductInfoProvider
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <returns>The serial number.</returns>
        string GetSerialNumber();

        /// <summary>
        /// Gets the edition type.
        /// </summary>
        /// <returns>The edition type.</returns>
        string GetEditionType();

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <returns>The version.</returns>
        string GetVersion();
    }
}
