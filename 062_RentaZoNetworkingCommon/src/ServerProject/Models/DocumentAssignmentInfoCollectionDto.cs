/*
 * Protobuf wrapper carrying an array of DocumentAssignmentInfoDto entries under field tag 1.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DocumentAssignmentInfoCollectionDto
	{
		[ProtoMember(1)]
		public DocumentAssignmentInfo.DocumentAssignmentInfoDto[] DocumentAssignments { get; init; }
	}
}
