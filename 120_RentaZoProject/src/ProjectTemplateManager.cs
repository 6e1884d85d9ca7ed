using System.IO;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>
    /// The template a local project was created from. CreateProjectFromTemplateJob writes a copy of
    /// it into the project folder; Initialize reads that copy back when the project is created or
    /// opened. A project not made from a template has no such file and no parent template.
    /// </summary>
    public class ProjectTemplateManager
    {
        public const string TemplateFileName = "ProjectTemplate.xml";

        public ProjectTemplateData ParentTemplate { get; private set; }

        /// <summary>The URL of the resource location the template came from.</summary>
        public string ParentTemplateUrl { get; private set; }

        /// <param name="publishToServer">The template's publish flag; nothing here acts on it.</param>
        public void Initialize(ProjectDocument projectDocument, bool publishToServer)
        {
            ParentTemplate = null;
            ParentTemplateUrl = projectDocument.ProjectInfo.CoreInfo.ParentTemplateUrl;
            string path = Path.Combine(projectDocument.ProjectDirectory, TemplateFileName);
            if (File.Exists(path))
            {
                using (Stream stream = File.OpenRead(path))
                {
                    ParentTemplate = (ProjectTemplateData)ResourceManager.Instance.GetHandler("ProjectTemplate").LoadDataContent(stream, null);
                }
            }
        }
    }
}
