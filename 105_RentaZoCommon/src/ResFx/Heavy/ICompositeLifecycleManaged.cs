/*
 * Declares a way for a resource to report the names of its related resources.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    public interface ICompositeLifecycleManaged
    {
        string[] GetRelatedResourceNames();
    }
}
