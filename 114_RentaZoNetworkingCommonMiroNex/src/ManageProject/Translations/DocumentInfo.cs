/*
 * Describes one document in a project as a serializable tree: each document carries its divisions
 * and its embedded documents, which are themselves DocumentInfo objects, so the structure nests to
 * any depth.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class DocumentInfo : DocAndDivisionBase {

		[DataMember]
		public string TargetLanguage { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Path { get; set; }

		[DataMember]
		public DocumentVersion Version { get; set; }

		[DataMember]
		public DivisionInfo[] Divisions { get; set; }

		[DataMember]
		public DocumentInfo[] EmbeddedDocuments { get; set; }

		[DataMember]
		public WeightedCounts WeightedCounts { get; set; }
	}
}
