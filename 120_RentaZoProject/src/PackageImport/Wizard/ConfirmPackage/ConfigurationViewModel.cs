/*
 * Base for package-specific settings panels that write their choices into the wizard state.
 */
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage
{
    internal abstract class ConfigurationViewModel : ViewModelBase
    {
        public abstract void SaveState(WizardState wizardState);
    }
}
