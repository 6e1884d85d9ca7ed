using System.IO;
using System.Xml.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.QA.ResFx
{
    /// <summary>
    /// Handles the "QA settings" resource (org & user defaults).
    /// Backs any change to these settings with rules specific to the settings.  Changes the way these settings are treated in resource packages.
    /// </summary>
    public class QAConfigurationResourceHandler : ResourceHandlerBase
    {
        public QAConfigurationResourceHandler()
            : base(
                    new ResourceTypeInfo(
                        "QASettings",
                        ResourceSharingMode.NonSharable,
                        LanguageMode.MultiLingual,
                        null, // No document type.
                        null,
                        true,
                        ResourceAssociationType.Unassociated,
                        ResourceAssociationMultiplicity.ZeroOrOne,
                        true,
                        true,
                        null,
                        ResourceTypeInfo.DefaultDataVersion,
                        10 // Installation order.
                    )
                  )
        { }


        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            string resType = "QASettings";

            // The deployed default is opened, read and closed in finally so the handle is released
            // even when GetData throws.
            var defaultRef = ResourceManager.Instance.GetDeployedDefaultResource(resType, null);
            ResourceManager.Instance.OpenResourceForReadAll_DeployedDefaultsOnly(resType, defaultRef.Guid);
            try
            {
                return ResourceManager.Instance.GetData(resType, defaultRef.Guid);
            }
            finally
            {
                ResourceManager.Instance.ResourceDataManager.CloseResource(defaultRef.Guid, null);
            }
        }

        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            XmlSerializer xsLoad = new System.Xml.Serialization.XmlSerializer(typeof(QAConfigurations));
            QAConfigurations data = (QAConfigurations)xsLoad.Deserialize(stream);
            return data;
        }

        public override void SaveDataContent(Stream stream, object data)
        {
            XmlSerializer xsSave = new System.Xml.Serialization.XmlSerializer(typeof(QAConfigurations));
            xsSave.Serialize(stream, data);
        }

        public override void AssertSaveAllowed(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion, bool currentUserIsAdminRole)
        {
            // Without old data or a client version there is nothing to compare, so any save is
            // allowed.
            if (oldData == null || clientVersion == null)
                return;
            // oldData and newData are about the QAConfigurations resource, but one of them could be null
            QAConfigurations oldDataQAConfig = oldData.Data as QAConfigurations;
            // The as-casts are not checked for null here, unlike in
            // FixResourceDataComingFromOldVersions.
            QAConfigurations newDataQAConfig = newData.Data as QAConfigurations;

            // A client older than the severity-categorisation minimum may not save a config that
            // drops categories the stored config already has.
            if (!ServerMinVersions.CategorizeQAErrorWarning.IsMinimumRequirementMetBy(clientVersion))
            {
                // Installed version doesn't support the error warning categorization and our config has some category settings
                if (oldDataQAConfig.SeverityConfig.HasAny && !newDataQAConfig.SeverityConfig.HasAny)
                {
                    string errMessage = "Message.ResourceModificationCanNotBeSaved.PreviousVersion.QAConfiguration";
                    throw new Common.UserException(ExceptionMessageSources.ClientMessagesHilfe, errMessage);
                }
            }
        }


        public override void FixResourceDataComingFromOldVersions(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion)
        {
            // Any null input leaves newData unchanged.
            if (oldData == null || clientVersion == null)
                return;
            // oldData and newData are about the QAConfigurations resource, but one of them could be null
            QAConfigurations oldDataQAConfig = oldData.Data as QAConfigurations;
            if (oldDataQAConfig == null)
                return;
            QAConfigurations newDataQAConfig = newData.Data as QAConfigurations;
            if (newDataQAConfig == null)
                return;

            // For clients older than the non-trans minimum: if terminology settings are unchanged,
            // the stored non-trans values are kept; otherwise non-trans follows the new
            // terminology values, since the old client edits only terminology.
            if (!ServerMinVersions.CheckQAForConsistentNonTrans.IsMinimumRequirementMetBy(clientVersion))
            {
                // Installed version doesn't support non-trans and on user side we might have deselected the trans but
                // the default is unchanged to the default in newer versions (this is a problem, because the newer versions don't get the
                // chance to select a default that wouldn't be backed by the old versions. In this case
                // we have to fake (remove) the category if the trans category was not modified on the user side.
                if (((oldDataQAConfig.CheckForConsistentTerminology == newDataQAConfig.CheckForConsistentTerminology &&
                    oldDataQAConfig.CheckForConsistentTerminologyDirection == newDataQAConfig.CheckForConsistentTerminologyDirection)))
                {
                    newDataQAConfig.CheckForConsistentNonTrans = oldDataQAConfig.CheckForConsistentNonTrans;
                    newDataQAConfig.CheckForConsistentNonTransDirection = oldDataQAConfig.CheckForConsistentNonTransDirection;
                }
                else
                {
                    newDataQAConfig.CheckForConsistentNonTrans = newDataQAConfig.CheckForConsistentTerminology;
                    newDataQAConfig.CheckForConsistentNonTransDirection = newDataQAConfig.CheckForConsistentTerminologyDirection;
                }
            }
            // Older clients have a single number-format option, so CheckEntities is copied from
            // CheckForNumberFormats.
            if (!ServerMinVersions.CheckQAForSeparateNumberLetterFormat.IsMinimumRequirementMetBy(clientVersion))
            {
                newDataQAConfig.CheckEntities = newDataQAConfig.CheckForNumberFormats;
            }
        }
    }
}
