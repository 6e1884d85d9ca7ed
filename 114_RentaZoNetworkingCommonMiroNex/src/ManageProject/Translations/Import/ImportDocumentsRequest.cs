/*
 * Collects everything needed to import files into one project: per-file settings, the import path,
 * an optional document to reimport into, and import and update options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {
	
	[DataContract]
	public class ImportDocumentsRequest {

		[DataMember]
		public Guid ProjectId { get; set; }

		[DataMember]
		public ImportFileSettings[] FilesToImport { get; set; }

		[DataMember]
		public Guid? DocumentIdToReimport { get; set; }

		[DataMember]
		public string ImportPath { get; set; }

		[DataMember]
		public ImportOptions ImportOptions { get; set; }

		[DataMember]
		public UpdateOptions UpdateOptions { get; set; }

		public ImportDocumentsRequest(Guid projectId,
			IEnumerable<ImportFileSettings> filesToImport,
			string importPath,
			Guid? documentIdToReimport,
			ImportOptions importOptions,
			UpdateOptions updateOptions) {

			this.ProjectId = projectId;
			// ToArray copies the sequence, so later changes to the caller's collection do not
			// affect the request. A null sequence throws ArgumentNullException; the other
			// arguments are stored as given, and all properties stay settable afterwards.
			this.FilesToImport = filesToImport.ToArray();
			this.DocumentIdToReimport = documentIdToReimport;
			this.ImportOptions = importOptions;
			this.UpdateOptions = updateOptions;
			this.ImportPath = importPath;
		}
	}
}
