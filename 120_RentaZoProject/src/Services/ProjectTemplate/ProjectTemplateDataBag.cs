using System.Xml.Serialization;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.CoreStructures;
using RentaZo.Networking;
using RentaZo.ReferenceDocuments;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Application;
using RentaZo.Common.Resources;
using RentaZo.Common.Interfaces;

namespace RentaZo.Project.Services.ProjectTemplate
{
    /// <summary>
    /// Carries the settings and resource choices of a project template between the template UI and
    /// project creation.
    /// </summary>
    public class ProjectTemplateDataBag
    {
        /// <summary>
        /// Resources, which are selected for the project.
        /// </summary>
        public ResourceSelectorContentInfo ContentInfo { get; set; }

        /// <summary>
        /// Project settings of project template.
        /// </summary>
        public TemplateMetaDataSettings TemplateMetaDataSettings { get; set; }

        /// <summary>
        /// Defines <see cref="TMOptions"/> of current project template.
        /// </summary>
        public TMOptions TMOptions { get; set; }

        /// <summary>
        /// If at least one resource of project was updated in new language version of rentaZo,
        /// then publishing of new project template version is required.
        /// </summary>
        public bool IsResourceUpdated { get; set; }
    }
}
