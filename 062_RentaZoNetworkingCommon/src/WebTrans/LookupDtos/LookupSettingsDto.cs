/*
 * Protobuf form of the lookup settings, mapped field for field by ToDto and ToLookupSettings.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	[ProtoContract]
	public class LookupSettingsDto
	{
		[ProtoMember(1)]
		public bool IsFilterAndLimitEnabled;
		[ProtoMember(2)]
		public int MaxTMAndCorpusHits;
		[ProtoMember(3)]
		public bool IsEmptyCorpusHitsEnabled;
		[ProtoMember(4)]
		public bool IsShorterTermsHidden;
		[ProtoMember(5)]
		public bool IsEmptyTBHitsEnabled;
		/// <summary>
		/// May arrive null; ToLookupSettings turns null into an empty array.
		/// </summary>
		[ProtoMember(6)]
		public IEnumerable<LookupHitType> RequestedHits;
		[ProtoMember(7)]
		public bool PerformOnOriginalView;
	}
}
