using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Files
{
	/// <summary>
	///		Unique identifier of file systems and folders.
	/// </summary>
	[DataContract]
	public struct ProjectFilesystemId
	{
		/// <summary>
		///		<para>Guid of the project if applicable, null if no specific project is associated with this filesystem.</para>
		/// </summary>
		[ DataMember ]
		public Guid? ProjectGuid;

		/// <summary>
		///		<para>File system folder name in a project must be unique to the project.</para>
		/// </summary>
		[ DataMember ]
		public string FolderName;
	}
}
