using System.Collections.Generic;
using RentaZo.Project.ServerProject;
using RentaZo.Project.TranslationDocImportExport;

namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// Imports (or reimports) the files fetched from a content source into a server project, converting them on
	/// this computer (<see cref="ServerImportController.InClient"/>). In no part of the first commit: written
	/// from its caller, ServerContentSyncImportHelper, as <see cref="LocalDocumentImportJob"/> does it for a
	/// local project.
	/// </summary>
	internal class ServerContentDocumentImportJob : ServerImportController.InClient
	{
		public ServerContentDocumentImportJob(ServerProjectDocument projectDocument)
			: base(projectDocument)
		{
		}

		/// <summary>Imports the fetched files into the server project (see <see cref="ProjectImportControllerBase.prepareContentSourceImport"/>).</summary>
		public bool Prepare(IEnumerable<CpImportSetting> importSettings)
		{
			return prepareContentSourceImport(importSettings, false);
		}
	}
}
