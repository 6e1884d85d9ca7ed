/*
 * Two scopes an automated action can apply to: the project or documents.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public enum AutomatedActionScopes
    {
        Project,
        Documents
    }
}
