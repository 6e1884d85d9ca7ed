using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Files
{
	/// <summary>
	///		Identifier of a folder or a file.
	/// </summary>
	[DataContract]
	public struct FilesystemEntryId
	{
		/// <summary>
		///		<para>Folder: exact path below the corresponding filesystem folder, using / as path separator.</para>
		///		<para>File: ID of the file (without any path).</para>
		/// </summary>
		[ DataMember ]
		public string Id;
	}
}
