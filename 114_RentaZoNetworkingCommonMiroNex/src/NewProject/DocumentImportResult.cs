/*
 * Carries one server project guid as a serializable result.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class DocumentImportResult
	{
		[DataMember]
		public Guid ServerProjectGuid { get; set; }
	}
}
