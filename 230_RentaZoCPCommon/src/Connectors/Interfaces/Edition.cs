namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// An activated edition, as the server's activation reports it; connectors only pass it on.
    /// </summary>
    public class Edition
    {
    }
}
