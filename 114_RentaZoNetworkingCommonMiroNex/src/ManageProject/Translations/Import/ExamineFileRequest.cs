/*
 * Names one uploaded file to examine and, optionally, the document it would reimport into. That id
 * is null when no document is given.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {

	[DataContract]
	public class ExamineFileRequest {

		[DataMember]
		public UploadedFile UploadedFile { get; private set; }

		[DataMember]
		public Guid? DocumentIdToReimport { get; private set; }

		public ExamineFileRequest(UploadedFile uploadedFile, Guid? documentIdToReimport) {
			this.UploadedFile = uploadedFile;
			this.DocumentIdToReimport = documentIdToReimport;
		}
	}
}
