using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	/// <summary>
	/// Contains the available project creation data.
	/// </summary>
	[DataContract]
	public class CreatedProject
	{
		/// <summary>
		/// The identifier of the project the server created.
		/// </summary>
		[DataMember]
		public Guid Id { get; set; }

		public CreatedProject(Guid id)
		{
			Id = id;
		}
	}
}
