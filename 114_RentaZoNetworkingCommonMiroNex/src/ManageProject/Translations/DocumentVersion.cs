/*
 * Stores a document version as a major and minor number; a default-constructed value has 0 in
 * both.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {
	[DataContract]
	public struct DocumentVersion {

		[DataMember]
		public int Major { get; private set; }

		[DataMember]
		public int Minor { get; private set; }

		public DocumentVersion(int major, int minor) {
			this.Major = major;
			this.Minor = minor;
		}
	}
}
