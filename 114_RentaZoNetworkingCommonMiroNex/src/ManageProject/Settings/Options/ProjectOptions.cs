/*
 * Composes the five option groups of this namespace, PluginOptions, QAOptions, WorkflowOptions,
 * ResourceOptions and DocumentOptions, into one data contract, so a whole option set travels as a
 * single nested object.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public class ProjectOptions
	{
		[DataMember]
		public PluginOptions PluginOptions { get; private set; }

		[DataMember]
		public QAOptions QAOptions { get; private set; }

		[DataMember]
		public WorkflowOptions WorkflowOptions { get; private set; }

		[DataMember]
		public ResourceOptions ResourceOptions { get; private set; }

		[DataMember]
		public DocumentOptions DocumentOptions { get; private set; }

		/// <summary>
		/// Each group reference is stored as passed; a null group stays null, and nothing here
		/// replaces it with a default group.
		/// </summary>
		public ProjectOptions(PluginOptions pluginOptions, QAOptions qAOptions, WorkflowOptions workflowOptions, ResourceOptions resourceOptions,
			DocumentOptions documentOptions)
		{
			PluginOptions = pluginOptions;
			QAOptions = qAOptions;
			WorkflowOptions = workflowOptions;
			ResourceOptions = resourceOptions;
			DocumentOptions = documentOptions;
		}
	}
}
