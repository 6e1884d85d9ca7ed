/*
 * Reads TrackLTProjectViewModel from the binding expression passed in, so it acts only when WPF
 * hands the rule a BindingExpression whose data item is that view model; any other value passes.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Validators
{
    /// <summary>
    /// Fails validation for a new subject when the user is an admin, primary admin or project
    /// manager; otherwise passes.
    /// </summary>
    public class SubjectListValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingExpression bindingExpr = value as BindingExpression;
            var viewModel = bindingExpr != null ? bindingExpr.DataItem as TrackLTProjectViewModel : null;

            // A null subject or one that is not new passes, whatever the role.
            if (viewModel != null && viewModel.Subject != null && viewModel.Subject.IsNew)
            {
                if (viewModel.Role == LTUserRoles.Admin || viewModel.Role == LTUserRoles.PrimaryAdmin)
                {
                    // The admin message is a format string whose first placeholder gets the
                    // subject's name; the project manager message is fixed.
                    return new ValidationResult(false, string.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Validators.SubjectListValidationRule.Admin"), viewModel.Subject.Name));
                }
                if (viewModel.Role == LTUserRoles.ProjectManager)
                {
                    return new ValidationResult(false, RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Validators.SubjectListValidationRule.PM"));
                }
            }

            // Also reached for a new subject when the role is none of the three checked above.
            return new ValidationResult(true, null);
        }
    }
}
