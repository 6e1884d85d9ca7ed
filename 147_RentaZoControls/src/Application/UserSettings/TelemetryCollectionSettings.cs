using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.Demography;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Telemetry.Configuration;


namespace RentaZo.Controls.Application.UserSettings
{
    /// <summary>
    /// Settings that control the telemetry data collection.
    /// Telemetry data is not the same as logging data: the purpose of this type of data is to
    /// help improve our product, while logging is primarily intended for debugging purposes.
    /// </summary>
    [XmlRoot("TelemetryCollectionConfig")]
    public class TelemetryCollectionSettings : ITelemetryConfig
    {
        /// <summary>
        ///  Static constructor (this ensures that a single instance is created).
        /// </summary>
        static TelemetryCollectionSettings()
        {
        }

        public TelemetryCollectionSettings()
        {

        }

        /// <summary>
        ///  Ensures more threads don't have difficulty if
        ///  they access instance of this type concurrently.
        /// </summary>
        private static readonly object syncRoot = new Object();
        /// <summary>
        /// Telemetry collection settings instance.
        /// </summary>
        private static TelemetryCollectionSettings instance;

        /// <summary>
        /// Gets the one and only singleton instance.
        /// </summary>
        public static TelemetryCollectionSettings Instance
        {
            // loadData never returns null, so once set the instance is not replaced.
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = loadData();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Location of the telemetry collection settings file.
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\"
                    + Common.AppDefines.ClientAppDirName + "\\Preferences-telemetrycollection.xml";
            }
        }

        /// <summary>
        /// Save the singleton instance of the telemetry collection settings.
        /// </summary>
        public static void Save()
        {
            string configPath = ConfigPath;
            try
            {
                SerializationHelper.SerializeXML(instance, configPath);
            }
            catch (Exception exception)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(exception, "Common.UserApplicationData.saveUserAppData", true);
            }
        }
        /// <summary>
        /// Both states are kept in their serialised string form, as produced by the helpers, and
        /// both start as NotDecidedYet.
        /// </summary>
        public string EnabledState = TelemetryCollectionEnabledStateHelper.Serialize(TelemetryCollectionEnabledState.NotDecidedYet);
        public string DemographicDataState = DemographicTelemetryHelper.Serialize(DemographicTelemetryState.NotDecidedYet);

        public DemographicTelemetryData DemographicData = DemographicTelemetryData.CreateDefault();

        public TelemetryDisplayInfo DisplayedInfo = new TelemetryDisplayInfo();

        public bool IsHistoryEnabled = true;

        /// <summary>
        /// Disables telemetry collection. Disabled means don't descrease any counters, esp. embargo.  
        /// </summary>
        public void Disable()
        {
            this.EnabledState = TelemetryCollectionEnabledStateHelper.Serialize(TelemetryCollectionEnabledState.Disabled);
            
            RentaZoVersion currentVersion = ActivationHandler.GetMainProductVersion();
            // Versions are compared by major and minor only, so 5.2.1 and 5.2.7 count as the same
            // version and are recorded once.
            if (!this.DisplayedInfo.ClientVersions.Any(v => currentVersion.Major == v.Major && currentVersion.Minor == v.Minor))
            {
                this.DisplayedInfo.ClientVersions.Add(currentVersion);
            }

            // The count is set to 3 rather than increased, and it applies to every recorded
            // version.
            this.DisplayedInfo.DisplayedCount = 3;
        }

        /// <summary>
        /// Loads the singleton instance of the telemetry collection settings.
        /// </summary>
        /// <returns></returns>
        private static TelemetryCollectionSettings loadData()
        {
            // A missing or unreadable file gives a fresh instance with both states NotDecidedYet.
            var deserialized = SerializationHelper.DeserializeXMLFallbackToNullOnError<TelemetryCollectionSettings>(ConfigPath);
            return deserialized == null ? new TelemetryCollectionSettings() : deserialized;
        }

        /// <summary>
        /// Create a data isntance of telemetry collection settings that has telemetry collection disabled.
        /// Used when the information about the user's decision is lost (e. g. the file containing the state was removed).
        /// </summary>
        /// <returns></returns>
        public static TelemetryCollectionSettings CreateDisabled()
        {
            return new TelemetryCollectionSettings
            {
                EnabledState = TelemetryCollectionEnabledStateHelper.Serialize(TelemetryCollectionEnabledState.Disabled)
            };
        }

        public bool IsTelemetryConfigEnabled()
        {
            // Only an exact Enabled state counts, so NotDecidedYet and Disabled both read as off.
            return EnabledState.ToTelemetryCollectionEnabledState() == TelemetryCollectionEnabledState.Enabled;
        }

        /// <summary>
        /// Must be public because of network configuration system flexibility.
        /// </summary>
        [XmlAnyElement()]
        [field: NonSerialized]
        public XmlElement[] __forwardCompatibleElements;
    }

    /// <summary>
    /// Records how often the telemetry notice was shown and for which client versions. One count is
    /// shared by all recorded versions.
    /// </summary>
    public class TelemetryDisplayInfo
    {
        public int DisplayedCount { get; set; }
        public List<RentaZoVersion> ClientVersions { get; set; } = new List<RentaZoVersion>();

        public TelemetryDisplayInfo()
        {

        }

        public TelemetryDisplayInfo(List<RentaZoVersion> clientVersions, int displayedCount)
        {
            this.ClientVersions = clientVersions;
            this.DisplayedCount = displayedCount;
        }

        public int GetDisplayedCountForVersion(RentaZoVersion version)
        {
            // Example: with 5.2 recorded and a count of 3, version 5.2.9 returns 3 and 5.3.0
            // returns 0.
            if (this.ClientVersions.Any(v => v.Major == version.Major && v.Minor == version.Minor))
            {
                return this.DisplayedCount;
            }
            
            return 0;
        }

        public TelemetryDisplayInfo Clone()
        {
            // Copies the list so the clone's list can change on its own. The version objects
            // themselves are shared.
            return new TelemetryDisplayInfo(new List<RentaZoVersion>(this.ClientVersions), this.DisplayedCount);
        }
    }
}
