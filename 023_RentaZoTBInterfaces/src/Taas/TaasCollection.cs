namespace RentaZo.TBInterfaces.Taas
{
    /// <summary>
    /// A private TaaS collection the user can access, as the plugin lists it.
    /// </summary>
    public class TaasCollection
    {
    }
}
