/*
 * Typed settings holders that convert to and from PluginSettings through XML strings via
 * SerializationHelper. The two-type form keeps general and secure settings objects, and the
 * one-type form keeps only general ones. Objects come from default constructors, from given
 * instances, or from deserializing a PluginSettings; GetSerializedSettings turns them back into
 * one, and it is virtual so subclasses can change that step.
 */
using RentaZo.Addins.Common.Utils;

namespace RentaZo.MTInterfaces
{
    public class PluginSettingsObject<TGeneralSettings, TSecureSettings>
        where TGeneralSettings : new()
        where TSecureSettings : new()
    {
        public readonly TGeneralSettings GeneralSettings;
        public readonly TSecureSettings SecureSettings;

        public PluginSettingsObject()
        {
            this.GeneralSettings = new TGeneralSettings();
            this.SecureSettings = new TSecureSettings();
        }

        public PluginSettingsObject(TGeneralSettings generalSettings, TSecureSettings secureSettings)
        {
            this.GeneralSettings = generalSettings;
            this.SecureSettings = secureSettings;
        }

        public PluginSettingsObject(PluginSettings serializedSettings)
        {
            this.GeneralSettings = SerializationHelper.DeserializeFromXmlString_FallbackToDefault<TGeneralSettings>(serializedSettings != null ? serializedSettings.GeneralSettings : null);
            // A null serializedSettings passes null for both strings; because
            // PluginSettings.SecureSettings turns an empty string into null, a stored "" also
            // arrives here as null.
            this.SecureSettings = SerializationHelper.DeserializeFromXmlString_FallbackToDefault<TSecureSettings>(serializedSettings != null ? serializedSettings.SecureSettings : null);
        }

        public virtual PluginSettings GetSerializedSettings()
        {
            return new PluginSettings(SerializationHelper.SerializeAsXmlString(this.GeneralSettings),
                                      SerializationHelper.SerializeAsXmlString(this.SecureSettings));
        }
    }


    public class PluginSettingsObject<TGeneralSettings>
        where TGeneralSettings : new()
    {
        public readonly TGeneralSettings GeneralSettings;

        public PluginSettingsObject()
        {
            this.GeneralSettings = new TGeneralSettings();
        }

        public PluginSettingsObject(TGeneralSettings generalSettings)
        {
            this.GeneralSettings = generalSettings;
        }

        public PluginSettingsObject(PluginSettings serializedSettings)
        {
            this.GeneralSettings = SerializationHelper.DeserializeFromXmlString_FallbackToDefault<TGeneralSettings>(serializedSettings != null ? serializedSettings.GeneralSettings : null);
        }

        public virtual PluginSettings GetSerializedSettings()
        {
            // Uses the one-argument PluginSettings constructor, so the result's SecureSettings is
            // null and a later two-type read gets null for it.
            return new PluginSettings(SerializationHelper.SerializeAsXmlString(this.GeneralSettings));
        }
    }
}
