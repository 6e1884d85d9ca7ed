/*
 * Exposes the kind tag of a lifecycle-managed resource at runtime.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    public interface IResoureRuntimeInfo
    {
        LifecycleManagedResourceTag Tag { get; }
    }
}
