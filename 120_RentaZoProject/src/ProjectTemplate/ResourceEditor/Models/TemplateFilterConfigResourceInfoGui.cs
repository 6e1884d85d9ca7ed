/*
 * Holds a filter config rule of a template as plain settable properties for the editor's data
 * binding.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.ProjectTemplate.ResourceEditor.Models
{
    internal class TemplateFilterConfigResourceInfoGui
    {
        public string PathOrFileNameRule { get; set; }

        public Guid FilterConfigId { get; set; }

        public bool ImportEmbeddedImages { get; set; }

        public bool ImportEmbeddedObjects { get; set; }
        
        // paramterless ctor is needed for binding an instance to data sources.
        public TemplateFilterConfigResourceInfoGui()
        {
        }

        /// <summary>
        /// Stores the filter config's resource ID rather than the object, so FilterConfig must be
        /// non-null here.
        /// </summary>
        public TemplateFilterConfigResourceInfoGui(TemplateFilterConfigResourceInfo filterConfigResourceInfo, string serverUrl)
        {
            this.PathOrFileNameRule = filterConfigResourceInfo.PathOrFileNameRule;
            this.FilterConfigId = filterConfigResourceInfo.FilterConfig.ResourceId;

            ImportEmbeddedImages = filterConfigResourceInfo.ImportEmbeddedImages;
            ImportEmbeddedObjects = filterConfigResourceInfo.ImportEmbeddedObjects;
        }
    }
}
