namespace RentaZo.Common.Interfaces
{
    /// <summary>
    /// A service held by the service managers; it tells whether it is usable.
    /// </summary>
    public interface IService
    {
        bool IsActivated();
    }
}
