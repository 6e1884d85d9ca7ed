/*
 * Holds one project user's language list.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class ProjectUser
	{
		[DataMember]
		public string[] Languages { get; set; }

		public ProjectUser(string[] languages)
		{
			// A null argument becomes an empty array; deserialization skips this constructor, so
			// that replacement does not apply to received objects.
			Languages = languages ?? Array.Empty<string>();
		}
	}
}
