using System.Runtime.Serialization;

namespace RentaZo.CP.Common.ContentInterface.Faults
{
	/// <summary>
	/// Typed fault: the content is not included. Carries no data; the type alone tells the client.
	/// </summary>
	[DataContract( Namespace = RentaZo.CP.Common.CPServiceNamespaces.Content )]
	public class ContentNotIncludedFault
	{
	}
}
