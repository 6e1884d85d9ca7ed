/*
 * Contract that wraps an array of ProjectFilesystemId values.
 */
namespace RentaZo.Networking.Common.MiroNex.Files {
	using System.Runtime.Serialization;

	[DataContract]
	public class ProjectFilesystemsList {
		[DataMember]
		public ProjectFilesystemId[] Filesystems { get; set; }
	}
}
