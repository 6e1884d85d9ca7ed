/*
 * Internal contract exposing a resource object, a disposal attempt that returns a bool, and an
 * unloaded-or-disposed check.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    using Bridarix.Utils;

    internal interface IHrStateMgr
    {
        ILifecycleManaged ResourceObject { get; }
        bool TryDisposeResource();
        bool IsResourceUnloadedOrDisposed();
    }
}
