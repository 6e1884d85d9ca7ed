/*
 * Defines what a wizard page tells its host: it fills the shared header and reports Back/Cancel
 * availability, last-page status and whether its settings are valid.
 */
using System.Windows.Forms;
using RentaZo.Controls.CommonControls;

namespace RentaZo.Project.Dialogs.LanguageTerminal {
    internal interface ILanguageTerminalAccountWizardControl {
        void SetWizardHeaderTexts( WizardHeader wizardHeader );

        bool BackIsEnabled { get; }
        bool CancelIsEnabled { get; }
        bool IsLastPage { get; }
        bool ConfigurationIsValid { get; }

    }
}
