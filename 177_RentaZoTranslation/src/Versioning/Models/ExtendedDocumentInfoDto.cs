/*
 * Protobuf contract carrying an extended document's static and dynamic info, segment status
 * counts, comments and major version; the converter extensions map it to and from
 * ExtendedDocumentInfo.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Networking.Common.Model.VersionInfo;

namespace RentaZo.Translation.Versioning.Models
{
    [ProtoContract]
    public class ExtendedDocumentInfoDto
    {
        /// <summary>
        /// The ProtoMember numbers 1 to 5 identify each member on the wire, so renumbering them
        /// breaks reading data written with the old numbers.
        /// </summary>
        [ProtoMember(1)]
        public DocumentStaticInfoDto StaticInfo { get; set; }

        [ProtoMember(2)]
        public DocumentDynamicInfoDto DynamicInfo { get; set; }

        [ProtoMember(3)]
        public SegmentCountsDto StatusCounts { get; set; }

        [ProtoMember(4)]
        public DocumentCommentsDto Comments { get; set; }

        [ProtoMember(5)]
        public MajorVersionInfoDto DocVersion { get; set; }
    }
}
