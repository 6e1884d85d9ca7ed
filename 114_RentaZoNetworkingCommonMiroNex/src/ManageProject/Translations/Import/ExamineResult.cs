/*
 * Reports what examining one uploaded file found: where it is stored, its name and extension, and
 * its bilingual type. It also lists the import actions allowed for it, with their target
 * languages, plus the filter, config and action recommended among them. Anomalies lists problems
 * detected in the file, each as an ImportAnomaly.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {

	[DataContract]
	public class ExamineResult {

		[DataMember]
		public Guid UploadedFileId { get; set; }

		[DataMember]
		public string RelativeStoragePath { get; set; }

		[DataMember]
		public string FileName { get; set; }

		[DataMember]
		public string Extension { get; set; }

		[DataMember]
		public ActionWithLanguages[] AllowedActions { get; set; }

		[DataMember]
		public FilterAndConfig RecommendedFilterAndConfig { get; set; }

		[DataMember] // recommended import action
		public ActionWithLanguages RecommendedAction { get; set; }

		[DataMember] // file bilingual type
		public BilingualFormats BilingualType { get; set; }

		[DataMember]
		public string CustomerPortalProjectId { get; set; }

		[DataMember]
		public ImportAnomaly[] Anomalies { get; set; }
	}
}
