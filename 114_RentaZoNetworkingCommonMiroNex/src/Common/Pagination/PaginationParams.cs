using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common.Pagination
{
	/// <summary>
	/// Pagination constraints that client provides for the server to retrieve data.
	/// As the client queries the data source, it will provide <see cref="PaginationInfo"/> to the server to retrieve data, but the client doesn't know how many items there are in the source.
	/// The server will retrieve the data and provide <see cref="PaginationInfo"/>, which can be used for rendering "pages" in the "Paginate" UI component.
	/// </summary>
	[DataContract]
	public class PaginationParams
	{
		/// <summary>
		/// The client provides the zero-based index of the page it wants to retrieve.
		/// E.g. using the constraints [<see cref="CurrentPageIndex"/> = 1 / <see cref="MaxRows"/> = 2] of an [Id - Friendly name] list
		/// [1 - Alice]		[1 - Alice]		[1 - Alice]
		/// [2 - Bob]	->	[2 - Bob]	->	[3 - Beth]
		/// [3 - Beth]		
		/// the server returns the [3 - Beth] item.
		/// </summary>
		[DataMember]
		public int CurrentPageIndex { get; set; }

		/// <summary>
		/// The client provides how many rows it wants to retrieve.
		/// </summary>
		[DataMember]
		public int MaxRows { get; set; }
	}
}
