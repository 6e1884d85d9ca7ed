using System.Runtime.Serialization;

namespace RentaZo.CP.Common.ContentInterface.Faults
{
	/// <summary>
	/// Typed fault for any other failure; the text goes in the fault reason.
	/// </summary>
	[DataContract( Namespace = RentaZo.CP.Common.CPServiceNamespaces.Content )]
	public class GenericFault
	{
		/// <summary>
		/// True when the failure is a known condition (shown as a plain message), false for an
		/// unexpected error.
		/// </summary>
		[DataMember]
		public bool Expected;
	}
}
