/*
 * Counts references to servers by control and reason. UseServer records one for a control and a
 * server url, with OpenedWindow as the default reason. ReleaseServer drops a control's reference
 * for one reason, and ReleaseAllServer drops all of a control's references. Controls that support
 * counting receive the counter through a property that can only be set.
 */
namespace RentaZo.Controls.ServerSelector
{
    public enum ServerReferenceReason
    {
        None,
        OpenedLocalCopy,
        OpenedWindow,
        ServerSelector,
        BackgroundTask,
        OpenedServerWindow,
        Dashboard,
        OnlineProjectView,
        ConnectServerProject,
        CheckoutProject
    }

    public interface IServerReferenceCounter
    {
        void UseServer(object control, string serverUrl, ServerReferenceReason referenceReason = ServerReferenceReason.OpenedWindow);
        void ReleaseServer(object control, ServerReferenceReason referenceReason);
        void ReleaseAllServer(object control);
    }

    public interface ISupportsServerReferenceCounting
    {
        IServerReferenceCounter ServerReferenceCounter { set; }
    }
}
