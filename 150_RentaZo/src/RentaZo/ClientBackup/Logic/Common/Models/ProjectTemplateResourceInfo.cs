/*
 * Carries a project template resource through a backup. The base class keeps the shared fields
 * under resource type "ProjectTemplate", and this class adds the source and target languages.
 * FromResourceInfo casts and copies a live template, and ToResourceInfo rebuilds the live template
 * type from the stored values.
 */
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Models
{
    public class ProjectTemplateResourceInfo : LightResourceInfo
    {
        public ProjectTemplateResourceInfo()
        {
        }

        private ProjectTemplateResourceInfo(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateResourceInfo resourceInfo)
            : base(resourceInfo, "ProjectTemplate")
        {
            SourceLanguage = resourceInfo.SourceLanguage;
            TargetLanguages = resourceInfo.TargetLanguages;
        }

        public static ProjectTemplateResourceInfo FromResourceInfo(ResourceInfo resourceInfo)
        {
            // The cast throws InvalidCastException for any other ResourceInfo subtype.
            return new ProjectTemplateResourceInfo((RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateResourceInfo)resourceInfo);
        }

        /// <summary>
        /// LanguageCode is not set on the rebuilt object; the template's languages travel in
        /// SourceLanguage and TargetLanguages instead.
        /// </summary>
        public override ResourceInfo ToResourceInfo()
        {
            return new RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateResourceInfo()
            {
                Guid = Guid,
                Name = Name,
                Description = Description,
                IsReadonly = IsReadOnly,
                Directory = Directory,
                FileName = FileName,
                OperationState = OperationState,
                IsPublished = IsPublished,
                TimeStamp = Timestamp,
                RestrictedProjectId = RestrictedProjectGuid,
                MasterResourceGuid = MasterProjectGuid,
                SourceLanguage = SourceLanguage,
                TargetLanguages = TargetLanguages
            };
        }

        public string SourceLanguage { get; set; }
        public List<string> TargetLanguages { get; set; }
    }
}
