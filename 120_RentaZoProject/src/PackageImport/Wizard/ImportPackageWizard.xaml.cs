/*
 * Window that hosts the package import wizard. At run time it localizes its texts from this
 * assembly, which is skipped in the designer. It binds a view model built from the given page
 * flow. CloseWithResult stores the finished wizard state and closes the window with DialogResult
 * true. If any LQA light resource is left unselected, the user must confirm first, and cancelling
 * keeps the window open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.PackageImport.Wizard.LightResources;

namespace RentaZo.Project.PackageImport.Wizard
{
    /// <summary>
    /// Interaction logic for ImportPackageWizard.xaml
    /// </summary>
    internal partial class ImportPackageWizard : Window, IImportPackageWizard
    {
        public ImportPackageWizard(IEnumerable<ImportPackageWizardViewModel.CreateWizardPage> flow)
        {
            InitializeComponent();

            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }

            DataContext = new ImportPackageWizardViewModel(flow);
        }

        /// <summary>
        /// Set by CloseWithResult before the LQA confirmation, so it holds the state even when the
        /// user cancels and the window stays open.
        /// </summary>
        public WizardState Result { get; private set; }

        public void CloseWithResult(WizardState result)
        {
            // A null state throws before anything is stored.
            Result = result ?? throw new ArgumentNullException(nameof(result));

            // The comparison with true is needed because a null LightResources list yields null,
            // which skips the confirmation.
            if (result.LightResources?.Any(r => !r.IsSelected && r.Type == "LQA") == true)
            {
                var fmbViewModel = new FormatableMessageBoxViewModel()
                {
                    CancelButtonText = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.LightResourcesPage.UnselectLQA.Cancel"),
                    OkButtonText = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.LightResourcesPage.UnselectLQA.Finish"),
                    Caption = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.LightResourcesPage.UnselectLQA.Title"),
                    Message = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.LightResourcesPage.UnselectLQA.Message"),
                };

                var fmb = new FormatableMessageBox(fmbViewModel)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = this
                };

                // Any result other than OK, either false or null, returns and leaves the window
                // open.
                if (fmb.ShowDialog() != true)
                {
                    return;
                }
            }

            DialogResult = true;
            Close();
        }
    }
}
