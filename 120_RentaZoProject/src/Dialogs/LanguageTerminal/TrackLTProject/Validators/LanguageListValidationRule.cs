/*
 * Fails validation while the view model's language pair is new. Admins and primary admins get a
 * message with the pair's display name, and project managers get a fixed message. Other roles, a
 * pair that is not new, and a value that is not a BindingExpression with that view model all pass.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Validators
{
    public class LanguageListValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingExpression bindingExpr = value as BindingExpression;
            var viewModel = bindingExpr != null ? bindingExpr.DataItem as TrackLTProjectViewModel : null;

            if (viewModel != null && viewModel.LanguagePair != null && viewModel.LanguagePair.IsNew)
            {
                if (viewModel.Role == LTUserRoles.Admin || viewModel.Role == LTUserRoles.PrimaryAdmin)
                {
                    // DisplayName fills the first placeholder of the admin format string.
                    return new ValidationResult(false, string.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Validators.LanguageListValidationRule.Admin"), viewModel.LanguagePair.DisplayName));
                }
                if (viewModel.Role == LTUserRoles.ProjectManager)
                {
                    return new ValidationResult(false, RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Validators.LanguageListValidationRule.PM"));
                }
            }

            // Reached for every case not rejected above, including a new pair for roles other than
            // the three checked.
            return new ValidationResult(true, null);
        }
    }
}
