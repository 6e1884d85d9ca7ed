/*
 * Turns a CG connection with its auto-import settings into display data. Each workflow becomes a
 * row view model, and the connection's language pairs give the source and target language lists.
 * Template names, manager names and naming patterns come from the three supplied lookups, keyed by
 * the workflow's template or manager Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	class CGConnectionWithAutoImportSettingsViewModel
	{
	    private readonly List<CGAutoImportWorkflowViewModel> workflows;
        public readonly CGConnectionInfoWithAutoImportSettings Model;
        public CGConnectionWithAutoImportSettingsViewModel(CGConnectionInfoWithAutoImportSettings model,
            Func<Guid, string> getProjectTemplateName,
            Func<Guid, string> getProjectManagerName,
            Func<Guid, string> getProjectNamePattern)
        {
            Model = model;
            // Each lookup runs once per workflow, here in the constructor. The rows keep those
            // strings, so later changes to templates or managers show up only when this view model
            // is rebuilt.
            workflows = Model.AutoImportSettings.AutoImportWorkflows
                .Select(w => new CGAutoImportWorkflowViewModel(w,
                        getProjectTemplateName.Invoke(w.ProjectTemplateGuid),
                        getProjectManagerName.Invoke(w.ProjectManagerGuid),
                        getProjectNamePattern.Invoke(w.ProjectTemplateGuid)
                    ))
                .ToList();
        }

        public string ConnectionName => Model.Connection.Name;

        public string ClientName => Model.Connection.ClientName;

        public string RootUrl => Model.Connection.RootUrl;

        public string ContactEmail => Model.Connection.ClientEmail;

        public List<CGAutoImportWorkflowViewModel> Workflows => workflows;

        /// <summary>
        /// Each distinct source code becomes a new Language object on every read; e.g. pairs en-fr
        /// and en-de give one entry for en.
        /// </summary>
        public List<Languages.Language> SourceLanguages => Model.Connection.LanguagePairs
            .Select(lp => lp.SourceLangCode)
            .Distinct()
            .Select(l => new Languages.Language(l))
            .ToList();

		/// <summary>
		/// Same as SourceLanguages, but using the target code of each pair.
		/// </summary>
		public List<Languages.Language> TargetLanguages => Model.Connection.LanguagePairs
            .Select(lp => lp.TargetLangCode)
            .Distinct()
            .Select(l => new Languages.Language(l))
            .ToList();
    }
}
