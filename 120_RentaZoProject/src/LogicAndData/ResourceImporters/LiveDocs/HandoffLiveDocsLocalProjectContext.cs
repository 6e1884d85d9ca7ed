/*
 * Adapts the project corpus manager singleton to the handoff live-docs project context. It lists
 * the current project's corpora and adds a corpus only when it is not already part of the project.
 * It also exposes the project info and the resource registry given at construction. All corpus
 * calls go to ProjectLiveDocsManager.Instance, so they act on whatever project is current there.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;
using LiveDocsInfo = RentaZo.ReferenceDocuments.Common.CorpusInfo;
using LiveDocsManager = RentaZo.ReferenceDocuments.CorpusManager.CorpusFunctions;
using ProjectLiveDocsManager = RentaZo.ReferenceDocuments.CorpusManager.ProjectCorpusManager;

namespace RentaZo.Project.LogicAndData.ResourceImporters.LiveDocs
{
    class HandoffLiveDocsLocalProjectContext : IHandoffLiveDocsProjectContext
    {
        private readonly ProjectBasicInfo projectInfo;
        private readonly ProjectResourceRegistry corpusSettingsResources;

        public HandoffLiveDocsLocalProjectContext(ProjectBasicInfo projectInfo, ProjectResourceRegistry corpusSettingsResources)
        {
            this.projectInfo = projectInfo;
            this.corpusSettingsResources = corpusSettingsResources;
        }

        /// <summary>
        /// A null projectInfo from the constructor surfaces here as ArgumentNullException on read,
        /// not at construction.
        /// </summary>
        public ProjectBasicInfo ProjectInfo => this.projectInfo ?? throw new ArgumentNullException(nameof(projectInfo));

        public void AddLiveDocsToProject(LiveDocsInfo corpusInfo)
        {
            // A corpus already in the current project is skipped entirely, so AddOrModifyCorpus
            // never updates its stored entry from here.
            if (!ProjectLiveDocsManager.Instance.IsPartOfCurrentProject(corpusInfo))
            {
                ProjectLiveDocsManager.Instance.ProjectCorpusList.AddOrModifyCorpus(corpusInfo);
            }
        }

        public IReadOnlyCollection<LiveDocsInfo> GetProjectLiveDocsCorpora()
            => ProjectLiveDocsManager.Instance.ProjectCorpusList.CorpusList;

        public ProjectResourceRegistry CorpusSettingsResources => this.corpusSettingsResources;
    }
}
