using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.TranslationDocImportExport;

namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// Imports (or reimports) the files fetched from a content source into a local project, through
	/// the local import path (<see cref="LocalImportController"/>). No part holds it: written from its
	/// callers (LocalContentSyncImportHelper).
	/// </summary>
	internal class LocalDocumentImportJob : LocalImportController
	{
		public LocalDocumentImportJob(ProjectDocument projectDocument)
			: base(projectDocument, null)
		{
		}

		/// <summary>The documents this job stored (one a target language), new or reimported.</summary>
		public List<Guid> NewDocumentGuids
		{
			get
			{
				return ImportResultMetas.Where(m => m.IsSuccessful).SelectMany(m => m.TargetLangGuidMapping.Select(l => l.Value)).ToList();
			}
		}

		/// <summary>Imports the fetched files into the local project (see <see cref="ProjectImportControllerBase.prepareContentSourceImport"/>).</summary>
		public bool Prepare(IEnumerable<CpImportSetting> importSettings)
		{
			return prepareContentSourceImport(importSettings, true);
		}
	}
}
