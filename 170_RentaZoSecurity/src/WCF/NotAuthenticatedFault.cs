/*
 * Data contract with no members, so it serializes as an empty element.
 */
using System.Runtime.Serialization;

namespace RentaZo.Security.WCF
{
	[DataContract(Namespace="http://vendor.example/product/v1")]
	public class NotAuthenticatedFault
	{
	}
}
