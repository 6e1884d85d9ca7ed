/*
 * Data contracts sent as SOAP fault details: an empty marker for an invalid session, and a fault
 * carrying a message and details.
 */
using System.Runtime.Serialization;

namespace RentaZo.Licensing.Common
{
	[DataContract(Namespace = @"http://contracts.example/rentazo/v1")]
	public class InvalidSessionFault
	{
	}

	[DataContract(Namespace = @"http://contracts.example/rentazo/v1")]
	public class GenericFault
	{
		[DataMember]
		public string Message;
		[DataMember]
		public string Details;
	}
}
