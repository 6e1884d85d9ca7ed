/*
 * Validation rule that reads the binding's data item as TrackLTProjectViewModel and fails while
 * its client is new, with a message that depends on the role. It acts only when the value is a
 * BindingExpression, as WPF passes for UpdatedValue or CommittedValue steps; any other value finds
 * no view model and passes.
 */
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Validators
{
    public class ClientListValidationRule: ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingExpression bindingExpr = value as BindingExpression;
            var viewModel = bindingExpr != null ? bindingExpr.DataItem as TrackLTProjectViewModel : null;

            if (viewModel != null && viewModel.Client != null && viewModel.Client.IsNew)
            {
                // Admins and primary admins get a message naming the new client; project managers
                // get a fixed message without it.
                if (viewModel.Role == LTUserRoles.Admin || viewModel.Role == LTUserRoles.PrimaryAdmin)
                {
                    // The admin resource string is a format string whose first placeholder
                    // receives the client's name.
                    return new ValidationResult(false, string.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Validators.ClientListValidationRule.Admin"), viewModel.Client.Name));
                }
                if (viewModel.Role == LTUserRoles.ProjectManager)
                {
                    return new ValidationResult(false, RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Validators.ClientListValidationRule.PM"));
                }
            }

            // A missing view model or client, a client that is not new, and a new client for any
            // other role all pass.
            return new ValidationResult(true, null);
        }
    }
}
