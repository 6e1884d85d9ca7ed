/*
 * Adds the typed client that ServiceProviderExtensions returns once its init actions are set.
 */
namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface ICompatibilityService<T> : ICompatibilityService
    {
        T Service { get; }
    }
}
