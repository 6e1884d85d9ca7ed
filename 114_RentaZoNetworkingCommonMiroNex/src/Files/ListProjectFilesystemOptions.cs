/*
 * Request options for a listing: a no-cache flag and the id of the entry to list.
 */
namespace RentaZo.Networking.Common.MiroNex.Files {
	using System.Runtime.Serialization;

	[DataContract]
	public class ListProjectFilesystemOptions {
		[DataMember]
		public bool NoCache { get; set; }
		[DataMember]
		public FilesystemEntryId Path { get; set; }
	}
}
