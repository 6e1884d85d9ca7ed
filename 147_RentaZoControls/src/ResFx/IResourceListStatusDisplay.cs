/*
 * Receives a resource list controller's status and a message text for display.
 */
namespace RentaZo.Controls.ResFx
{
    public interface IResourceListStatusDisplay
    {
        void SetStatus(ResourceListControllerStatus status);
        void SetMessage(string message);
    }
}
