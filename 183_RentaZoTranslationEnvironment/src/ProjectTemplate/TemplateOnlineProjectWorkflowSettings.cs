/*
 * Holds the workflow options of an online project template: seven bool flags plus nested
 * change-tracking and ICR settings objects. Clone copies the flags and clones both nested objects.
 * HasChanges compares the flags and delegates to each nested object's HasChanges. After binary
 * deserialization, OnDeserialized replaces a missing nested object with a default one, because
 * both methods dereference them.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateOnlineProjectWorkflowSettings
    {
        public XmlElement[] __forwardCompatibleElements;

        #region IForwardCompatible
        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] forwardCompatibleElements;
        #endregion

        public bool AllowPackageCreation { get => allowPackageCreation; set => allowPackageCreation = value; }
        public bool AllowOverlappingWorkflow { get => allowOverlappingWorkflow; set => allowOverlappingWorkflow = value; }
        public bool PreventDeliveryOnQAError { get => preventDeliveryOnQAError; set => preventDeliveryOnQAError = value; }
        public bool MTPluginsDisabled { get => mtPluginsDisabled; set => mtPluginsDisabled = value; }
        public bool LocalCopyMTChangeDisabled { get => localCopyMTChangeDisabled; set => localCopyMTChangeDisabled = value; }
        public bool TBPluginsDisabled { get => tbPluginsDisabled; set => tbPluginsDisabled = value; }
        public bool TMPluginsDisabled { get => tmPluginsDisabled; set => tmPluginsDisabled = value; }
        public TemplateChangeTrackingProjectSettings ChangeTrackingSettings { get => changeTrackingSettings; set => changeTrackingSettings = value; }
        public TemplateOnlineProjectIcrSettings IcrSettings { get => icrSettings; set => icrSettings = value; }

        /// <summary>
        /// Older data may lack the two OptionalField objects, and deserialization runs no field
        /// initializers. Without this step both would be null, and Clone or HasChanges would throw.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc)
        {
            if (icrSettings == null)
            {
                icrSettings = new TemplateOnlineProjectIcrSettings();
            }
            if (changeTrackingSettings == null)
            {
                // The replacement is built from ChangeTrackingDocumentSettings.Default, the same
                // value the field initializer uses for a new instance.
                changeTrackingSettings = new TemplateChangeTrackingProjectSettings(ChangeTrackingDocumentSettings.Default);
            }
        }

        /// <summary>
        /// The nested Clone calls give the copy its own objects, so edits to the copy's nested
        /// settings leave the original alone. A null set through either nested property makes this
        /// method throw.
        /// </summary>
        public TemplateOnlineProjectWorkflowSettings Clone()
        {
            var result = new TemplateOnlineProjectWorkflowSettings()
            {
                allowPackageCreation = this.allowPackageCreation,
                allowOverlappingWorkflow = this.allowOverlappingWorkflow,
                preventDeliveryOnQAError = this.preventDeliveryOnQAError,
                mtPluginsDisabled = this.mtPluginsDisabled,
                localCopyMTChangeDisabled = this.localCopyMTChangeDisabled,
                tbPluginsDisabled = this.tbPluginsDisabled,
                tmPluginsDisabled = this.tmPluginsDisabled,
                changeTrackingSettings = this.changeTrackingSettings.Clone(),
                icrSettings = this.icrSettings.Clone()
            };

            return result;
        }

        /// <summary>
        /// originalData and its change-tracking object must not be null, because the nested
        /// comparison reads their fields. The first differing value ends the check.
        /// </summary>
        public bool HasChanges(TemplateOnlineProjectWorkflowSettings originalData)
        {
            return allowPackageCreation != originalData.allowPackageCreation
                || allowOverlappingWorkflow != originalData.allowOverlappingWorkflow
                || preventDeliveryOnQAError != originalData.preventDeliveryOnQAError
                || mtPluginsDisabled != originalData.mtPluginsDisabled
                || localCopyMTChangeDisabled != originalData.localCopyMTChangeDisabled
                || tbPluginsDisabled != originalData.tbPluginsDisabled
                || tmPluginsDisabled != originalData.tmPluginsDisabled
                || changeTrackingSettings.HasChanges(originalData.changeTrackingSettings)
                || icrSettings.HasChanges(originalData.icrSettings);
        }

        /// <summary>
        /// These are the defaults of a new instance; allowOverlappingWorkflow and
        /// preventDeliveryOnQAError start true.
        /// </summary>
        private bool allowPackageCreation = false;
        private bool allowOverlappingWorkflow = true;
        private bool preventDeliveryOnQAError = true;
        private bool mtPluginsDisabled = false;
        /// <summary>
        /// Older data without this field leaves it false, which matches its default.
        /// </summary>
        [OptionalField]
        private bool localCopyMTChangeDisabled = false;
        private bool tbPluginsDisabled = false;
        private bool tmPluginsDisabled = false;

        /// <summary>
        /// This initializer serves new instances only; deserialized instances get their default
        /// from OnDeserialized.
        /// </summary>
        [OptionalField]
        private TemplateChangeTrackingProjectSettings changeTrackingSettings = new TemplateChangeTrackingProjectSettings(ChangeTrackingDocumentSettings.Default);
        [OptionalField]
        private TemplateOnlineProjectIcrSettings icrSettings = new TemplateOnlineProjectIcrSettings();
    }
}
