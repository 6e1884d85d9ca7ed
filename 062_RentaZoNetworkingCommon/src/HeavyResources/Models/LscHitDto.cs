/*
 * Flat wire form of an LSC hit. Start and Length hold the source range that ToLscHit turns back
 * into a CharIndex and length.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Models
{
	[ProtoContract]
	public class LscHitDto
	{
		#region Variables
		[ProtoMember(1)]
        public string Target;

		[ProtoMember(2)]
        public double TargetConfidence;

		[ProtoMember(3)]
        public int HitCount;

		[ProtoMember(4)]
        public string SourceTM;

		[ProtoMember(5)]
        public int Start;

		[ProtoMember(6)]
        public int Length;

        #endregion
	}
}
