/*
 * Serializable value type that wraps the string id of a filesystem entry.
 */
namespace RentaZo.Networking.Common.MiroNex.Files {
	using System.Runtime.Serialization;
	[DataContract]
	public struct FilesystemEntryId {
		[DataMember]
		public string Id { get; set; }
	}
}
