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
		private Guid sid;
		private string userName;
		private string domain; // registered wire member (167); not shown by this class

		[DataMember]
		public Guid UserGuid { get => sid; set => sid = value; }
		// 120's server project progress view reads the user's id under this name.
		public Guid Sid => sid;

		[DataMember]
		public string UserName { get => userName; set => userName = value; }

		[DataMember]
		public DateTime? Delivered { get; set; }
	}
}
