namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// ListOnly lets a caller see resources; Management also lets it change them.
    /// </summary>
    public enum ListingAccessLevel
    {
        ListOnly,
        Management,
        // 147's ClientResourceManager: the light listing, for seeing resources.
        Light = ListOnly,
        // 064's composite filter dialog: the server's published settings, for choosing one.
        GatewayListing = ListOnly,
        // 237's ServerTermbaseManager: every resource, published or not, whatever the caller's lookup rights.
        All = 2
    }
}
