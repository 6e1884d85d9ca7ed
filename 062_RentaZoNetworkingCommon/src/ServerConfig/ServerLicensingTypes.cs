namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>
    /// ELM is 0 and CAL is 1; the members carry no explicit values.
    /// </summary>
    public enum ServerLicensingTypes {
        ELM,
        CAL,
        // 120's ProjectDocument: the server licenses its clients (ELM), as against a client's own licence (CAL).
        ServerLicensing = ELM,
        // 120's server link handler: a server licensing by licence key (its ELM admin page opens).
        LicenseKeyProtection = ELM
    }
}
