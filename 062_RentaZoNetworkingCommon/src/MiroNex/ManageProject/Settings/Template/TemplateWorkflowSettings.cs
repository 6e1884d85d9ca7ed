/*
 * Captures a template's workflow rules: package creation and overlapping workflow, blocking
 * delivery on QA errors, four plugin disabling switches and a nested change tracking settings
 * object. Compared with WorkflowOptions, QAOptions and PluginOptions, the plugin and QA switches
 * are worded in the opposite sense.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
    [DataContract]
    public class TemplateWorkflowSettings
    {
        [DataMember]
        public readonly bool AllowPackageCreation;

        [DataMember]
        public readonly bool AllowOverlappingWorkflow;

        [DataMember]
        public readonly bool PreventDeliveryOnQAError;


        [DataMember]
        public readonly bool MTPluginsDisabled;

        [DataMember]
        public readonly bool LocalCopyMTChangeDisabled;

        [DataMember]
        public readonly bool TBPluginsDisabled;

        [DataMember]
        public readonly bool TMPluginsDisabled;


        [DataMember]
        public readonly TemplateChangeTrackingProjectSettings ChangeTrackingSettings;


        /// <summary>
        /// Seven bool parameters come before the change tracking object in field order, so a
        /// misplaced argument compiles; for example, swapping tBPluginsDisabled and
        /// tMPluginsDisabled exchanges those two settings.
        /// </summary>
        public TemplateWorkflowSettings(bool allowPackageCreation, bool allowOverlappingWorkflow, bool preventDeliveryOnQAError, bool mTPluginsDisabled, bool localCopyMTChangeDisabled, bool tBPluginsDisabled, bool tMPluginsDisabled, TemplateChangeTrackingProjectSettings changeTrackingSettings)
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
