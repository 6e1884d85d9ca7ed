/*
 * Code-behind of the confirm-package wizard page: it loads the XAML and, outside the designer,
 * applies localized texts to it.
 */
using System.Reflection;
using System.Windows;
using RentaZo.Controls;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage
{
    /// <summary>
    /// Interaction logic for ConfirmPackagePage.xaml
    /// </summary>
    internal partial class ConfirmPackagePage : WizardPage
    {
        public ConfirmPackagePage()
        {
            InitializeComponent();

            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }
    }
}
