/*
 * Defines what an account wizard page exposes: back and cancel availability, last-page status,
 * validity and header texts.
 */
namespace RentaZo.Controls.LanguageTerminal
{
	interface ILanguageTerminalAccountWizardControl
	{
		bool IsLastPage { get; }

		bool BackIsEnabled { get; }

		void SetWizardHeaderTexts(Wizard.WizardHeader wizardHeader);

		bool CancelIsEnabled { get; }

		bool ConfigurationIsValid { get; }
	}
}
