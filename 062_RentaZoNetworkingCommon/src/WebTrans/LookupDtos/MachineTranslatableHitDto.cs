/*
 * Protobuf form of a machine translation hit. GetText1 and GetText2 hold segments encoded by
 * SaveSegment, and ToMachineTranslatableHit turns GetText2 into the TranslationResult translation.
 */
using RentaZo.Networking.Common.Models.Segments;
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	[ProtoContract]
	public class MachineTranslatableHitDto
	{
		[ProtoMember(1)]
		public double Confidence;
		[ProtoMember(2)]
		public string ConfidenceProviderName;
		[ProtoMember(3)]
		public string Info;
		[ProtoMember(4)]
		public string PluginName;
		[ProtoMember(5)]
		public string PluginId;
		[ProtoMember(6)]
		public byte[] PluginIcon;
		[ProtoMember(7)]
		public string IconFormat;
		[ProtoMember(8)]
		public SegmentDto GetText1;
		[ProtoMember(9)]
		public SegmentDto GetText2;
	}
}
