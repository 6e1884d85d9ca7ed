/*
 * Kinds of main category selector: local, online and template-based project management, with SV
 * variants, and project template management.
 */
namespace RentaZo.Controls.WPF.CategorySelector
{
    public enum MainCatSelectorType
    {
        LocalProjectManagement,
        OnlineProjectManagement,
        OnlineProjectManagementSV,
        TemplateBasedProjectManagement,
        TemplateBasedProjectManagementSV,
        ProjectTemplateManagement
    }
}
