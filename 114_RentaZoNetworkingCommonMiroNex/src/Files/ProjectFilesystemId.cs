/*
 * Value type that names a project filesystem by an optional project Guid and a folder name.
 */
namespace RentaZo.Networking.Common.MiroNex.Files {

	using System;
	using System.Runtime.Serialization;
	[DataContract]
	public struct ProjectFilesystemId {
		[DataMember]
		public Guid? ProjectGuid { get; set; }
		[DataMember]
		public string FolderName { get; set; }
	}
}
