namespace RentaZo.Activator.Common
{
    /// <summary>
    /// The columns of the activation window's licence lists.
    /// </summary>
    public enum LicenseColumnKey
    {
        Product,
        Version,
        Edition,
        Validity,
        Expiry,
        Description,
        LicensedProduct,
        ServerExpiry,
        ELMUrl,
    }
}
