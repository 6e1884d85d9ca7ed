/*
 * Plain settings holders for template translation memories: TMOptions pairs working and master
 * memory settings, each with a multiple-translations flag, a context type and an NGTM flag.
 * TranslationMemorySelectionData ties a resource id and a selected flag to a set of project TMs,
 * and its setters store exactly what they are given.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Services.ProjectTemplate
{
    public class TMOptions
    {
        public bool WorkingTMAllowMultipleTranslations { get; set; }
        public TMContextType WorkingTMContextType { get; set; }
        public bool WorkingTMIsNGTM { get; set; }
        public bool MasterTMAllowMultipleTranslations { get; set; }
        public TMContextType MasterTMContextType { get; set; }
        public bool MasterTMIsNGTM { get; set; }
    }

    public class TranslationMemorySelectionData
    {
        /// <summary>
        /// Unset fields keep their defaults: null TMs, an empty Guid and not selected.
        /// </summary>
        private TemplateTranslationMemoryResources projectTMs;
        private System.Guid resourceId;
        private bool isSelected;

        public TemplateTranslationMemoryResources ProjectTMs
        {
            get
            {
                return projectTMs;
            }
            set
            {
                projectTMs = value;
            }
        }

        public System.Guid ResourceId
        {
            get
            {
                return resourceId;
            }
            set
            {
                resourceId = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
            }
        }
    }
}
