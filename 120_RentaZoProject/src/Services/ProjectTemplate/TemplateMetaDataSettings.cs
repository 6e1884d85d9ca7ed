/*
 * Holds four yes/no flags for template metadata: same project, client, subject and domain.
 */
namespace RentaZo.Project.Services.ProjectTemplate
{
    public class TemplateMetaDataSettings
    {
        public bool IsSameProject { get; set; }
        public bool IsTheSameClient { get; set; }
        public bool IsTheSameSubject { get; set; }
        public bool IsTheSameDomain { get; set; }
    }
}
