/*
 * Minor-version details subtype holding only a source language string, sent under the base's
 * include tag 3.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
	[ProtoContract]
	public class MinorVersionDetailsClonedDto : MinorVersionDetailsBaseDto
	{
		[ProtoMember( 1 )]
		public string SourceLanguage { get; set; }
	}
}
