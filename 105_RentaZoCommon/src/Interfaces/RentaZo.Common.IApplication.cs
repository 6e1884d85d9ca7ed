/*
 * Host application surface: the current project, which may be null, the server selected on the
 * main window with its change event, a shutdown event, and a call that forgets the login for a
 * server address.
 */
using RentaZo.Common.Job;

#nullable enable
namespace RentaZo.Common.Interfaces
{
  public interface IApplication
  {
    event ApplicationShutdownDelegate ApplicationShutdown;

    IProject? CurrentProject { get; }

    string SelectedServerOnMainWindow { get; }

    event SelectedServerChangedDelegate SelectedServerChanged;

    bool ServerProjectManagementActiveAndContainsAnyDocument { get; }

    bool ForgetLogin(string serverAddress, object ownerControl);
  }
}
