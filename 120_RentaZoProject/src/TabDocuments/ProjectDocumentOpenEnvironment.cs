/*
 * Carries extra options for opening a project document; the defaults are no template, no files to
 * import and no form context.
 */
using RentaZo.ApplicationFramework;

namespace RentaZo.Project.TabDocuments
{
    internal class ProjectDocumentOpenEnvironment : DocumentEnvironmentBase
    {
        public bool CreateFromTemplate = false;
        public string[] FilesToImportAutomatically = null;
        public ProjectCreateFormContext FormContext = null;
    }
}
