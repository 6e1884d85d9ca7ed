/*
 * Holds the template's workflow switches: two allow flags, a QA delivery flag, four plugin disable
 * flags and a TemplateChangeTrackingProjectSettings object, in one data contract.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateWorkflowSettings
	{
		[DataMember]
		public bool AllowPackageCreation { get; private set; }
		[DataMember]
		public bool AllowOverlappingWorkflow { get; private set; }
		[DataMember]
		public bool PreventDeliveryOnQAError { get; private set; }
		/// <summary>
		/// True means the named thing is disabled; the flag is stored as passed, and this class
		/// does no conversion to or from the Enabled style switches of PluginOptions.
		/// </summary>
		[DataMember]
		public bool MTPluginsDisabled { get; private set; }
		[DataMember]
		public bool LocalCopyMTChangeDisabled { get; private set; }
		[DataMember]
		public bool TBPluginsDisabled { get; private set; }
		[DataMember]
		public bool TMPluginsDisabled { get; private set; }
		/// <summary>
		/// The only member that is not a bool; it is stored by reference and may be null, as
		/// nothing checks it.
		/// </summary>
		[DataMember]
		public TemplateChangeTrackingProjectSettings ChangeTrackingSettings { get; private set; }

		public TemplateWorkflowSettings(bool allowPackageCreation, bool allowOverlappingWorkflow,
			bool preventDeliveryOnQAError, bool mTPluginsDisabled, bool localCopyMTChangeDisabled, bool tBPluginsDisabled, bool tMPluginsDisabled, TemplateChangeTrackingProjectSettings changeTrackingSettings)
		{
			AllowPackageCreation = allowPackageCreation;
			AllowOverlappingWorkflow = allowOverlappingWorkflow;
			PreventDeliveryOnQAError = preventDeliveryOnQAError;
			MTPluginsDisabled = mTPluginsDisabled;
			LocalCopyMTChangeDisabled = localCopyMTChangeDisabled;
			TBPluginsDisabled = tBPluginsDisabled;
			TMPluginsDisabled = tMPluginsDisabled;
			ChangeTrackingSettings = changeTrackingSettings;
		}
	}
}
