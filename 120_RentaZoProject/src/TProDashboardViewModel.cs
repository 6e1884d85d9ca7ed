/*
 * View model behind the dashboard: it exposes the navbar view model it is given and a quick
 * project creation view model. Its start-translating command opens dropped or chosen files and
 * falls back to showing the dashboard.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Application;
using RentaZo.Controls.WPF.Dashboard;
using RentaZo.Project.ProjectList;
using RentaZo.Project.TabDocuments.Dashboard;
using System;
using System.Windows.Input;

namespace RentaZo.Project
{
  public class TProDashboardViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
  {
    public TProDashboardViewModel(DashboardNavbarViewModel navbarViewModel)
    {
      this.navbarViewModel = navbarViewModel;
      this.QuickCreationViewModel = new ProjectCreationViewModel();
    }

    private DashboardNavbarViewModel navbarViewModel { get; set; }

    public ICommand StartTranslatingCommand
    {
      // Each read returns a new RelayCommand bound to startTranslating.
      get => (ICommand) new RelayCommand<NewProjectEventArgs>(new Action<NewProjectEventArgs>(this.startTranslating));
    }

    public DashboardNavbarViewModel NavbarViewModel => this.navbarViewModel;

    public ProjectCreationViewModel QuickCreationViewModel { get; set; }

    public override void Cleanup()
    {
      base.Cleanup();
      this.QuickCreationViewModel.Cleanup();
    }

    /// <summary>
    /// Shows the dashboard only when OpenFiles returns false and no project document is current.
    /// </summary>
    private void startTranslating(NewProjectEventArgs args)
    {
      bool flag = FileOpenHandler.OpenFiles(args.FilePaths);
      if (flag || ((IClientApplication) ClientApplication.Instance).CurrentProjectDocument != null)
        return;
      ((IClientApplication) ClientApplication.Instance).ShowDashboard();
    }
  }
}
