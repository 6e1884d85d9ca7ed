/*
 * Bundles the files to examine with the id of their project; the array is stored as given, not
 * copied.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {
	
	[DataContract]
	public class ExamineRequest {

		[DataMember]
		public Guid ProjectId { get; private set; }

		[DataMember]
		public ExamineFileRequest[] Files { get; private set; }

		public ExamineRequest(Guid projectId, ExamineFileRequest[] files) {
			this.ProjectId = projectId;
			this.Files = files;
		}
	}
}
