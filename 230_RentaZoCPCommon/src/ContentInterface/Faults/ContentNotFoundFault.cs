using System.Runtime.Serialization;

namespace RentaZo.CP.Common.ContentInterface.Faults
{
	/// <summary>
	/// Typed fault: the content was not found. Carries no data; the type alone tells the client.
	/// </summary>
	[DataContract( Namespace = "http://contentprovider.example/memoqcpservices/v1" )]
	public class ContentNotFoundFault
	{
	}
}
