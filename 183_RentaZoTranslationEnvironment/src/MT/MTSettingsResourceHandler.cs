/*
 * Registers MTSettings as a resource type and turns MTSettingsData into UTF-8 XML streams and
 * back. Loading deserializes the data, then builds AiqeProviderSettings from the flat AIQE fields
 * when the stream had no settings object. The import and export overloads adjust the
 * secure-settings flags around the plain load and save: export records which entries had secure
 * text, and import marks entries that should have it but arrive without.
 * CreateCopyWithoutSensitiveData blanks the secure text on a clone.
 */
using System.IO;
using System.Xml.Serialization;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.TranslationEnvironment.MT
{
	public class MTSettingsResourceHandler : AtomicResourceHandlerBase
	{
        public MTSettingsResourceHandler() : base(
    new ResourceTypeInfo("MTSettings", ResourceSharingMode.Server, LanguageMode.Independent, null, null, true,
        ResourceAssociationType.PerLanguageOrOtherObject, ResourceAssociationMultiplicity.Single, true, false, null,   // one a target language, as the project, the defaults page and pre-translation read it
        ResourceTypeInfo.DefaultDataVersion, 18))
        {
        }

        /// <summary>
        /// Uses the plain constructor rather than CreateNewWithDefaults, so a default resource has
        /// LookupMode OnNoGoodTMMatch and permission AnyReviewer.
        /// </summary>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			return new MTSettingsData();
		}

        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            using StreamReader sr = new StreamReader(stream, Encoding.UTF8);
            // The reader's using declaration also closes the caller's stream when the method
            // returns.
            var data = SerializationHelper.DeserializeFromXmlString_FallbackToDefault<MTSettingsData>(sr.ReadToEnd());
            if (data.AiqeProviderSettings == null)
            {
                data.AiqeProviderSettings = new AIQEProviderSettings();
                // With provider None, the new settings object keeps its own defaults. Otherwise
                // the provider, URL and key move over, with an empty model and CometQE off.
                if (data.AIQEProvider != AIQEProviders.None)
                {
                    data.AiqeProviderSettings.Provider = data.AIQEProvider;
                    data.AiqeProviderSettings.Url = data.AIQEProviderURL;
                    data.AiqeProviderSettings.ApiKey = data.AIQEProviderKey;
                    data.AiqeProviderSettings.Model = string.Empty;
                    data.AiqeProviderSettings.UseCometQE = false;
                }
            }
            return data;
        }

        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo, bool isImporting)
        {
            // The plain load runs first; the import step only adjusts flags on its result.
            IDataWithTimestamp data = LoadDataContent(stream, resourceInfo);
            if (isImporting)
            {
                ((MTSettingsData)data).MTSettings.ForEach(delegate (MTSettingsData.MTSetting s)
                {
                    // Example: an entry exported with secure text has ShouldHaveSecureSettings
                    // true; if its secure text is empty on import, HasMissingSecureSettings
                    // becomes true. Every entry must have non-null PluginSettings.
                    s.PluginSettings.HasMissingSecureSettings = s.PluginSettings.ShouldHaveSecureSettings && string.IsNullOrEmpty(s.PluginSettings.SecureSettings);
                });
            }
            return data;
        }

        public override void SaveDataContent(Stream stream, object data)
        {
            ((MTSettingsData)data).MTSettings.ForEach(delegate (MTSettingsData.MTSetting s)
            {
                // The flag is only ever cleared here, never set, so a missing mark stays until
                // secure text is present.
                if (!string.IsNullOrEmpty(s.PluginSettings.SecureSettings))
                {
                    s.PluginSettings.HasMissingSecureSettings = false;
                }
            });
            using StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8);
            // Disposing the writer flushes the text and closes the caller's stream.
            streamWriter.Write(SerializationHelper.SerializeAsXmlString(data));
        }

        public override void SaveDataContent(Stream stream, object data, bool isExporting)
        {
            if (isExporting)
            {
                ((MTSettingsData)data).MTSettings.ForEach(delegate (MTSettingsData.MTSetting s)
                {
                    // Records per entry whether secure text existed at export time, so the import
                    // overload can detect when it is lost.
                    s.PluginSettings.ShouldHaveSecureSettings = !string.IsNullOrEmpty(s.PluginSettings.SecureSettings);
                });
            }
            // The plain save still runs afterwards and clears HasMissingSecureSettings for entries
            // that have secure text.
            SaveDataContent(stream, data);
        }

        public MTSettingsData CreateCopyWithoutSensitiveData(MTSettingsData originalData)
        {
            // Cloning first leaves the caller's secure settings untouched.
            MTSettingsData mTSettingsData = originalData.Clone();
            foreach (MTSettingsData.MTSetting mTSetting in mTSettingsData.MTSettings)
            {
                // Only enabled entries are blanked, and each one must have non-null
                // PluginSettings.
                mTSetting.PluginSettings.SecureSettings = null;
            }
            return mTSettingsData;
        }
    }
}
