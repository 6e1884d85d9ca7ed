/*
 * Holds five free-text strings describing a project: project, client, domain, subject and
 * description, stored as given with no validation, so any of them may be null or empty.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class ProjectMetadata
	{
		[DataMember]
		public string Project { get; set; }

		[DataMember]
		public string Client { get; set; }

		[DataMember]
		public string Domain { get; set; }

		[DataMember]
		public string Subject { get; set; }

		[DataMember]
		public string Description { get; set; }

		public ProjectMetadata(
			string project,
			string client,
			string domain,
			string subject,
			string description)
		{
			Project = project;
			Client = client;
			Domain = domain;
			Subject = subject;
			Description = description;
		}
	}
}
