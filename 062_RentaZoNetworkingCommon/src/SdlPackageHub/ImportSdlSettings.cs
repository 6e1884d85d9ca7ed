/*
 * Carries the settings of a request to import an SDL package: the uploaded file, the package
 * details, whether to import TMs and termbases, and whether to merge into an existing project.
 * Merging uses dictionaries from string keys to ImportIntoTMTarget and ImportIntoTBTarget, the
 * same target types as the handoff import. Both classes store their arguments exactly as given,
 * with no checks.
 */
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject.Package;
using System;

namespace RentaZo.Networking.Common.SdlPackageHub {
	[Serializable]
	public class ImportSdlIntoExistingProjectSettings {
		public readonly System.Collections.Generic.Dictionary<string, ImportIntoTMTarget> TranslationMemories;
		public readonly System.Collections.Generic.Dictionary<string, ImportIntoTBTarget> Termbases;

		public ImportSdlIntoExistingProjectSettings(System.Collections.Generic.Dictionary<string, ImportIntoTMTarget> translationMemories, System.Collections.Generic.Dictionary<string, ImportIntoTBTarget> termbases) {
			this.TranslationMemories = translationMemories;
			this.Termbases = termbases;
		}
	}

	[Serializable]
	public class ImportSdlPackageRequest {
		public readonly Guid ProjectGuid;
		public readonly Guid UploadFileId;
		/// <summary>
		/// ImportIntoExistingProject is a separate flag from the settings object, so readers of the
		/// request decide which one to consult.
		/// </summary>
		public readonly bool ImportIntoExistingProject;
		public readonly ImportSdlIntoExistingProjectSettings ImportIntoExistingProjectSettings;
		public readonly ServerProjectSDLPackageDetails PackageDetails;
		public readonly bool ImportTm;
		public readonly bool ImportTbs;

		public ImportSdlPackageRequest(Guid projectGuid, Guid uploadFileId, ServerProjectSDLPackageDetails packageDetails, bool importTm, bool importTbs, bool importIntoExistingProject, ImportSdlIntoExistingProjectSettings importIntoExistingProjectSettings) {
			this.ProjectGuid = projectGuid;
			this.UploadFileId = uploadFileId;
			this.ImportIntoExistingProject = importIntoExistingProject;
			this.ImportIntoExistingProjectSettings = importIntoExistingProjectSettings;
			this.PackageDetails = packageDetails;
			this.ImportTm = importTm;
			this.ImportTbs = importTbs;
		}
	}
}
