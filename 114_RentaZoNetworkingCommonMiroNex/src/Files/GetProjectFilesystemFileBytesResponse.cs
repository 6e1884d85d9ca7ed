/*
 * Response contract that holds file bytes and a size, both set only through the constructor.
 */
namespace RentaZo.Networking.Common.MiroNex.Files {
	using System.Runtime.Serialization;

	[DataContract]
	public class GetProjectFilesystemFileBytesResponse {
		[DataMember]
		public byte[] Data { get; private set; }
		[DataMember]
		public long FileSize { get; private set; }
		public GetProjectFilesystemFileBytesResponse(byte[] data, long fileSize) {
			Data = data;
			// The size is stored as passed and is never checked against Data.Length.
			FileSize = fileSize;
		}
	}
}
