/*
 * Modal window listing projects for the user to pick from: it uses a ProjectSelectorViewModel as
 * its data context, and CloseWithResult stores the chosen item and ends the dialog.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using RentaZo.Controls;

namespace RentaZo.Project.PackageImport.ProjectSelector
{
    /// <summary>
    /// Interaction logic for ProjectSelectorDialog.xaml
    /// </summary>
    internal partial class ProjectSelectorDialog : Window, IProjectSelectorDialog
    {
        public ProjectSelectorItemViewModel Result { get; private set; }

        public ProjectSelectorDialog(IEnumerable<ProjectSelectorItemViewModel> projects)
        {
            InitializeComponent();
            
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
            
            DataContext = new ProjectSelectorViewModel(projects);
        }
        
        public void CloseWithResult(ProjectSelectorItemViewModel result)
        {
            // Result is set before DialogResult because setting DialogResult to true closes a
            // window shown with ShowDialog; on cancel, Result stays null.
            Result = result;
            DialogResult = true;
            Close();
        }
    }
}
