using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.Project
{
	public partial class TranslationDocImportController
	{
		/// <summary>
		/// (In no part; written from its callers, OnlineServerProjectController, which import the documents downloaded from
		/// the server into the project.) Imports the files in the caller's thread, in the progress window the caller shows
		/// (no owner form, no file dialog): into every one of the given target languages, the documents taking the given
		/// GUIDs ([file, target language], which the controller allows for bilingual imports only). hasError tells whether
		/// any file failed to import.
		/// </summary>
		public static void ExecuteInCallersThread(ProgressForm progressForm, ImportModeEnum importMode, ProjectDocument projectDocument,
			IList<string> targetLangCodes, Guid[,] documentGuids, string[] fileNames, object[] filterConfigs, out bool hasError)
		{
			TranslationDocImportController importer = new TranslationDocImportController(null, progressForm, importMode, projectDocument,
				targetLangCodes.Count == 1 ? targetLangCodes[0] : null, // none: into every one of the languages
				targetLangCodes, fileNames, null, filterConfigs);
			importer.documentGuidOverrides = documentGuids;
			importer.Execute();
			hasError = importer.ImportResults != null && importer.ImportResults.Any(r => !r.Success);
		}
	}
}
