using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.Security
{
	/// <summary>
	/// A user as it heads a list (e.g. an assignment): the user's id and name, and when the work was delivered.
	/// </summary>
	[Serializable]
	[DataContract]
	public class UserHeaderInfo
	{
		[DataMember]
		public Guid UserGuid { get; set; }

		[DataMember]
		public string UserName { get; set; }

		[DataMember]
		public DateTime? Delivered { get; set; }
	}
}
