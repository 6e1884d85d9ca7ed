/*
 * Decides from a resource's access info whether that resource should be disposed.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    public interface IResourceDisposalCondition
    {
        bool IsToBeDisposed(IResourceAccessInfo accessInfo);
    }
}
