/*
 * Exposes three commands for the project creation panel, each forwarding to the client application
 * singleton: a new project from a template, a new project without one, and importing a package.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using RentaZo.Application;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project;

public class ProjectCreationViewModel : ViewModelBase
{
    public ICommand CreateProjectFromTemplateCommand
    {
        get
        {
            // Each read builds a new RelayCommand; none has a can-execute check.
            return new RelayCommand(this.createProjectFromTemplate);
        }
    }

    public ICommand CreateProjectWoTemplateCommand
    {
        get
        {
            return new RelayCommand(this.createProjectWoTemplate);
        }
    }

    public ICommand ImportPackageCommand
    {
        get
        {
            return new RelayCommand(this.importPackage);
        }
    }

    /// <summary>
    /// Adds nothing beyond the base cleanup.
    /// </summary>
    public override void Cleanup()
    {
        base.Cleanup();
    }

    private void createProjectFromTemplate()
    {
        ((IClientApplication)ClientApplication.Instance).NewProjectWithResult(true, null, null);
    }

    private void createProjectWoTemplate()
    {
        ((IClientApplication)ClientApplication.Instance).OnNewProject(null);
    }

    private void importPackage()
    {
        ((IClientApplication)ClientApplication.Instance).OnImportPackage("local client");
    }
}
