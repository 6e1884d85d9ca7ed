/*
 * Weighted word and character totals; CountsAvailable tells whether the two float values hold
 * computed counts.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class WeightedCounts {

		[DataMember]
		public float Words { get; set; }

		[DataMember]
		public float Chars { get; set; }

		[DataMember]
		public bool CountsAvailable { get; set; }
	}
}
