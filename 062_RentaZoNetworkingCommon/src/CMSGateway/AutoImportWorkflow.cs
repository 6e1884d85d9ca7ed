using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>A named workflow: content in its source language for its target languages becomes a project
    /// from the project template, managed by the project manager.</summary>
    [Serializable]
    public class AutoImportWorkflow
    {
        public string Name;
        public string SourceLanguage;
        public string[] TargetLanguages;
        public Guid ProjectManagerGuid;
        public Guid ProjectTemplateGuid;

        public AutoImportWorkflow(string name, string sourceLanguage, string[] targetLanguages, Guid projectManagerGuid, Guid projectTemplateGuid)
        {
            Name = name;
            SourceLanguage = sourceLanguage;
            TargetLanguages = targetLanguages;
            ProjectManagerGuid = projectManagerGuid;
            ProjectTemplateGuid = projectTemplateGuid;
        }
    }
}
