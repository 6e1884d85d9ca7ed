/*
 * Wraps one project template's resource info and its template data, and exposes the template
 * identity, the naming-rule strings read from template sections, and the trigger keys tied to a
 * server-export-to-CG automated action. All values are read live from the two wrapped objects, so
 * nothing is cached here.
 */
using System;
using System.Linq;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	class AutoImportWorkflowTemplateData
	{
        private readonly ProjectTemplateResourceInfo templateResourceInfo;
        private readonly ProjectTemplateData templateData;

        public Guid Guid => templateResourceInfo.Guid;

        public string Name => templateResourceInfo.Name;

        public string ProjectNamePattern => templateData.GenericProjectMeta.NamingRule;

        public string WorkingTMNamePattern => templateData.ProjectTMs.WorkingTMNamingRule;

        public string MasterTMNamePattern => templateData.ProjectTMs.MasterTMNamingRule;

        public string TBNamePattern => templateData.ProjectTBsEx.NamingRule;

        public string LiveDocsNamePattern => templateData.ProjectCorpora.NamingRule;

        public string MuseNamePattern => templateData.ProjectMuses.NamingRule;

        /// <summary>
        /// Keeps each trigger key whose action list holds at least one ServerExportContentToCG
        /// action, and the array is rebuilt on every read; e.g. Actions {3: [export], 5: [other]}
        /// gives [3], and no match gives an empty array.
        /// </summary>
        public int[] DeliveryTriggers => templateData.AutomatedActions.Actions
		    .Where(t => t.Value.Any(a => a.Type == AutomatedActionTypes.ServerExportContentToCG))
		    .Select(t => t.Key)
		    .ToArray();

        public ProjectTemplateData TemplateData => templateData;

        public AutoImportWorkflowTemplateData(ProjectTemplateResourceInfo templateResourceInfo, ProjectTemplateData templateData)
        {
            this.templateResourceInfo = templateResourceInfo;
            this.templateData = templateData;
        }
	}
}
