/*
 * Gathers the parts describing a new online project into one message: properties, metadata, and
 * workflow, resource and document options, each its own serializable type.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common.Enums;
using Enums = RentaZo.Networking.Common.MiroNex.NewProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class NewOnlineProject
	{
		[DataMember]
		public ProjectProperties Properties { get; set; }

		[DataMember]
		public ProjectMetadata Metadata { get; set; }

		[DataMember]
		public WorkflowOptions WorkflowOptions { get; set; }

		[DataMember]
		public ResourceOptions ResourceOptions { get; set; }

		[DataMember]
		public DocumentOptions DocumentOptions { get; set; }

		/// <summary>
		/// Each part is stored as given with no null check, so a null part is serialized as a null
		/// member.
		/// </summary>
		public NewOnlineProject(
			ProjectProperties properties,
			ProjectMetadata metadata,
			WorkflowOptions workflowOptions,
			ResourceOptions resourceOptions,
			DocumentOptions documentOptions)
		{
			Properties = properties;
			Metadata = metadata;
			WorkflowOptions = workflowOptions;
			ResourceOptions = resourceOptions;
			DocumentOptions = documentOptions;
		}
	}
}
