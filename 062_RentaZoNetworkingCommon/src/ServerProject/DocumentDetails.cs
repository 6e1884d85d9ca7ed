/*
 * Data-contract class with a filter config name and type; only DataMember members are serialized.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	[DataContract]
	public class DocumentDetails
	{
		[DataMember]
		public string FilterConfigName { get; set; }

		[DataMember]
		public FilterConfigType ConfigType { get; set; }
	}
}
