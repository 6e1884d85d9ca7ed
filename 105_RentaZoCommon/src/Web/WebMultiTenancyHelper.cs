/*
 * Works out once per process which tenant instance this web service runs as and where its data
 * lives. Init builds the single instance, and the Instance property throws until Init has run. The
 * constructor reads the instance name from the storage the policy picks: web.config appSettings or
 * an appsettings.json file. An empty name marks the default instance, and then RootDirectory and
 * InstanceAppDataBasePath stay null. Otherwise the base path is read from a machine-wide XML
 * config, and the app data path becomes base, instance name and "data" combined.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace RentaZo.Common.Web
{
    /// <summary>
    /// Gerneral class for managing a rentaZo service in a multi-tenant environtment.
    /// </summary>
    public class WebMultiTenancyHelper
    {
        /// <summary>
        /// There is no reset, so Init can succeed at most once in the app domain.
        /// </summary>
        private static WebMultiTenancyHelper instance = null;
        /// <summary>
        /// Built in the static constructor because it depends on the machine's common application
        /// data folder, so it cannot be a constant.
        /// </summary>
        private static readonly string machineConfigFilePath;
        private const string instanceAppDataFolderName = "data";
        private const string instanceNameKeyInWebConfig = "InstanceName";
        private const string appSettingsFilePath = "appsettings.json";
        /// <summary>
        /// JsonReaderWriterFactory turns each JSON property into an element named after its key, so
        /// this XPath finds "InstanceName" inside any "Cloud" object.
        /// </summary>
        private const string instanceNameKeyInAppSettings = "//Cloud/InstanceName";

        static WebMultiTenancyHelper()
        {
            machineConfigFilePath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                AppDefines.ServerAppDirName,
                "RentaZoServerMachineConfig.xml"
                );
        }

        /// <summary>
        /// Indicating if it's the default instance without instance name.
        /// </summary>
        public bool IsDefaultInstance { get; private set; }

        /// <summary>
        /// The name of current instance.
        /// </summary>
        public string InstanceName { get; private set; }

        /// <summary>
        /// The root directory of the current instance.
        /// </summary>
        public string RootDirectory { get; private set; }

        /// <summary>
        /// App data path of the current instance.
        /// </summary>
        public string InstanceAppDataBasePath { get; private set; }

        /// <summary>
        /// Called to intialize the singleton <see cref="WebMultiTenancyHelper"/> instance.
        /// </summary>
        /// <param name="policy"></param>
        public static void Init(IMultiTenancyPolicy policy)
        {
            // A second Init throws rather than replacing the settings already read.
            if (instance != null)
            {
                throw new ApplicationException("MultitenancyHelper has already been initialized.");
            }

            instance = new WebMultiTenancyHelper(policy);
        }

        /// <summary>
        /// The singleton <see cref="WebMultiTenancyHelper"/> instance.
        /// </summary>
        public static WebMultiTenancyHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new ApplicationException("MultitenancyHelper has not been initialized.");
                }

                return instance;
            }
        }

        private WebMultiTenancyHelper(IMultiTenancyPolicy policy)
        {
            readConfigs(policy);
        }

        private void readConfigs(IMultiTenancyPolicy policy)
        {
            string instanceName = readInstanceName(policy.InstanceNameStorageType);

            // Both a missing key and an empty value end up here, since each reader returns an
            // empty string for "not set".
            if (string.IsNullOrEmpty(instanceName))
            {
                // Single-tenant or the default instance
                this.IsDefaultInstance = true;
                this.InstanceName = null;

                return;
            }

            // Multi-tenant with an instance name.
            string rootPath = readInstancesBasePath(policy.InstancesBasePathKeyInMachineConfig);
            // For example, base path "D:\Instances" and name "acme" give "D:\Instances\acme\data".
            // If the machine config has no element for the policy's key, rootPath is null and
            // Path.Combine throws.
            string appDataPath = Path.Combine(rootPath, instanceName, instanceAppDataFolderName);

            this.IsDefaultInstance = false;
            this.InstanceName = instanceName;
            this.RootDirectory = rootPath;
            this.InstanceAppDataBasePath = appDataPath;

            return;
        }

        private static string readInstanceName(InstanceNameStorageType instanceNameStorageType)
        {
            switch (instanceNameStorageType)
            {
                case InstanceNameStorageType.WebConfig:
                    // Checking the key first avoids AppSettingsReader.GetValue throwing on a
                    // missing key.
                    if (!ConfigurationManager.AppSettings.AllKeys.Contains(instanceNameKeyInWebConfig))
                    {
                        return string.Empty;
                    }

                    AppSettingsReader appSettingsReader = new AppSettingsReader();

                    return (string)appSettingsReader.GetValue(instanceNameKeyInWebConfig, typeof(string));
                case InstanceNameStorageType.AppSettingsJson:
                    // The relative path resolves against the process's current directory. If the
                    // file is missing, the exception goes out of Init and instance stays null.
                    string content = File.ReadAllText(appSettingsFilePath);
                    byte[] data = Encoding.UTF8.GetBytes(content);
                    // The JSON is read as XML so that XPath can find the nested key without a JSON
                    // library.
                    XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(data, new XmlDictionaryReaderQuotas());
                    XElement root = XElement.Load(reader);
                    XElement instanceNameElement = root.XPathSelectElement(instanceNameKeyInAppSettings);

                    if (instanceNameElement == null)
                    {
                        return string.Empty;
                    }

                    return instanceNameElement.Value;
                // Any other storage type is treated as the default instance.
                default:
                    return string.Empty;
            }
        }

        private static string readInstancesBasePath(string instancesBasePathKey)
        {
            // The file is needed only for named instances. Single-tenant setups never reach this
            // check.
            if (!File.Exists(machineConfigFilePath))
            {
                throw new ApplicationException("RentaZoServerMachineConfig.xml does not exist in multitenant environment.");
            }

            // The explicit string cast on a missing element gives null instead of throwing.
            XDocument doc = XDocument.Load(machineConfigFilePath);

            // doc is well defined, we don't need to check for nulls here.
            return (string)doc.Root.Element(instancesBasePathKey);
        }
    }
}
