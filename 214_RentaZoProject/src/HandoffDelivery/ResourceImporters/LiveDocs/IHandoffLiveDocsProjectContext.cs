/*
 * Exposes the target project's info, its current LiveDocs corpora and its corpus settings
 * resources, and adds a corpus to the project.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs
{
	public interface IHandoffLiveDocsProjectContext
	{
		ProjectBasicInfo ProjectInfo { get; }

		void AddLiveDocsToProject(CorpusInfo corpusInfo);
		IReadOnlyCollection<CorpusInfo> GetProjectLiveDocsCorpora();
		ProjectResourceRegistry CorpusSettingsResources { get; }
	}
}
