namespace RentaZo.SystranMT
{
    /// <summary>
    /// The SYSTRAN interface the settings use: version 7 (SOAP, user name and password) or version 8 (REST, API key).
    /// </summary>
    public enum ApiVersion
    {
        Systran7,
        Systran8
    }
}
