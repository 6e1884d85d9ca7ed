namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>
    /// ELM is 0 and CAL is 1; the members carry no explicit values.
    /// </summary>
    public enum ServerLicensingTypes {
        ELM,
        CAL
    }
}
