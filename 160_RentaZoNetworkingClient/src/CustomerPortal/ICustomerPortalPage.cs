namespace RentaZo.Networking.Client.CustomerPortal
{
    /// <summary>
    /// The customer portal page as its tabs see it: the server it configures, and the call a tab
    /// makes when the user has edited the configuration.
    /// </summary>
    public interface ICustomerPortalPage
    {
        string ServerURL { get; }

        void ConfigChanged();
    }
}
