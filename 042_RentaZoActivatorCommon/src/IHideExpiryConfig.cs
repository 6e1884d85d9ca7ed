namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Tells the activation window whether to hide the licences' expiry column.
    /// </summary>
    public interface IHideExpiryConfig
    {
        bool ShouldHideExpiry();
    }
}
