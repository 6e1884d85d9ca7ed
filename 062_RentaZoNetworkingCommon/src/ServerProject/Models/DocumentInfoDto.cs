/*
 * Protobuf message assembling the full description of a document. It nests messages for static
 * info, dynamic info, segment counts, comments, image info and analyzed size. It adds two plain
 * ints, a database document ID and a storage cluster size, under tags 7 and 8.
 */
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DocumentInfoDto
	{
		[ProtoMember(1)]
		public DocumentStaticInfoDto StaticInfo { get; init; }

		[ProtoMember(2)]
		public DocumentDynamicInfoDto DynamicInfo { get; init; }
		[ProtoMember(3)]
		public SegmentCountsDto SegmentStatistics { get; init; }
		[ProtoMember(4)]
		public DocumentCommentsDto DocumentComments { get; init; }
		[ProtoMember(5)]
		public ImageDocumentInfoDto ImageInfo { get; init; }
		[ProtoMember(6)]
		public DocumentAnalyzedSizeDto AnalyzedSize { get; init; }
		[ProtoMember(7)]
		public int DBDocumentID { get; init; }
		[ProtoMember(8)]
		public int StorageClusterSize { get; init; }
	}
}
