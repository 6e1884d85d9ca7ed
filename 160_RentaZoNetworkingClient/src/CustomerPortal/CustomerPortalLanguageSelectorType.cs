namespace RentaZo.Networking.Client.CustomerPortal
{
    /// <summary>
    /// How the portal lets customers pick languages. No caller names a value: members are added when one does.
    /// </summary>
    public enum CustomerPortalLanguageSelectorType
    {
    }
}
