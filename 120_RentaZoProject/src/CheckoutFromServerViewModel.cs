/*
 * Drives checking out a project from a server. The constructor starts server selection at once;
 * each chosen address is registered with the reference counter under this instance and then
 * forwarded to the worker. When the worker finishes, success is followed by connecting the project
 * in the client application, and the outcome is raised through Finished. Cancel and Cleanup
 * release every server held by this instance.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Application;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.WPF.ServerSelector;

namespace RentaZo.Project;

public class CheckoutFromServerViewModel : ISupportsServerReferenceCounting
{
    public event Action<bool> Finished;

    private readonly ConnectServerProjectWorker worker;
    private readonly ServerSelectorWpfLogic adapter;

    public OnlineProjectsForUserViewModel ProjectsViewModel { get; set; }
    public ServerConnectViewModel ConnectViewModel { get; set; }

    private IServerReferenceCounter serverReferenceCounter;

    public CheckoutFromServerViewModel(System.Windows.Controls.UserControl view, IServerReferenceCounter serverReferenceCounter)
    {
        ServerReferenceCounter = serverReferenceCounter;
        worker = new ConnectServerProjectWorker(ThreadParentFormHelper.CurrentThreadsParentForm);
        ProjectsViewModel = worker.ViewModel;
        worker.Finished += worker_Finished;

        ConnectViewModel = new ServerConnectViewModel();

        var config = new ServerSelectorConfig(false, true, true, "");
        adapter = new ServerSelectorWpfLogic(ConnectViewModel, view.Dispatcher, config);
     
        // Subscribed before Select is called so that no selection can be missed.
        adapter.ServerSelected += onServerSelected;
        adapter.Select();
    }

    private void worker_Finished(bool result)
    {
        if (result)
        {
            // Finished reports true only if both the worker and the project connection succeed.
            result = ((IClientApplication)ClientApplication.Instance).ConnectServerProjectWithResult(worker);
        }

        fireFinished(result);
    }


    private void fireFinished(bool result)
    {
        if (Finished != null)
        {
            Finished(result);
        }
    }

    private bool onServerSelected(string address)
    {
        serverReferenceCounter.UseServer(this, address, ServerReferenceReason.CheckoutProject);
        return worker.OnServerSelected(address);
    }


    public ICommand CancelCommand
    {
        // Each read creates a new command around cancel.
        get { return new RelayCommand(cancel); }
    }

    private void cancel()
    {
        serverReferenceCounter.ReleaseAllServer(this);
        fireFinished(false);
    }

    public void Cleanup()
    {
        // Removing an equal delegate detaches onServerSelected, so the selector stops reaching
        // this instance.
        this.adapter.ServerSelected -= new ServerSelectorLoginHelper.ServerSelectedDelegate(this.onServerSelected);
        serverReferenceCounter.ReleaseAllServer(this);
        ConnectViewModel.Cleanup();
    }

    public IServerReferenceCounter ServerReferenceCounter { set { serverReferenceCounter = value; } }
}
