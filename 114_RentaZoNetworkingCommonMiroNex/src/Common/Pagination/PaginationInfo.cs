using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common.Pagination
{
	/// <summary>
	/// Pagination details that client can provide for the server. 
	/// </summary>
	[DataContract]
	public class PaginationInfo
	{
		/// <summary>
		/// The client provide the zero-based index of the current page.
		/// </summary>
		[DataMember]
		public int CurrentPageIndex { get; set; }

		/// <summary>
		/// The client provides how many rows it wants to retrieve.
		/// </summary>
		[DataMember]
		public int MaxRows { get; set; }

		/// <summary>
		/// The server provides the complete size of the result, e.g. how many rows are in the result.
		/// </summary>
		[DataMember]
		public long MaxCount { get; set; }
	}
}
