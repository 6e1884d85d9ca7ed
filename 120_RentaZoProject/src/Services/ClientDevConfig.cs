using System.Security.Cryptography;
using System.Web;

using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking;

using Bridarix.Utils;
using RentaZo.Common.Activation;
using RentaZo.Controls.Telemetry;
using RentaZo.Activator.Common;
using System.ServiceModel.Configuration;
using System.ServiceModel.Security;
using System.ServiceModel;
using RentaZo.Common.Interfaces;

namespace RentaZo.Project.Services
{
    /// <summary>
    /// This class serves for changing the rentaZo's settings, which are not
    /// configurable via GUI, for the development purposes.
    /// 
    /// This class is specific for the rentaZo.
    /// </summary>
    public class ClientDevConfig : 
        ConfigBase<ClientDevConfig>,
        IClientDevConfig // By inheriting this interface we can get this config class injected in the Common project
    {
        /// <summary>
        /// Every development switch starts off. DiagnosticMeasurementResultCount is the only one
        /// that starts with a non-default value, 3.
        /// </summary>
        public ClientDevConfig()
        {
            NoCertRevocationCheck = false;
            NoCertChecks = false;
            ShowDashboardTestFunctions = false;
            DiagnosticMeasurementIsEnabled = false;
            DiagnosticMeasurementResultCount = 3;
            LoadUnsignedPlugins = false;
            TelemetryTestMode = false;
            TestHeyRentaZoWithWebSocketClient = false;
        }

        /// <summary>
        /// IsColoringEnabled and the string settings are not set here, so they keep the type
        /// defaults: false and null.
        /// </summary>
        public bool IsColoringEnabled { get; set; }

        public bool NoCertRevocationCheck { get; set; }

        public bool NoCertChecks { get; set; }

        public bool ShowDashboardTestFunctions { get; set; }

        public bool UseTestLanguageTerminalService { get; set; }

        public bool DiagnosticMeasurementIsEnabled { get; set; }

        public ushort DiagnosticMeasurementResultCount { get; set; }

        public bool LoadUnsignedPlugins { get; set; }
        
        public string RigiViewerPath { get; set; }

        public bool TelemetryTestMode { get; set; }

        public string ClientVersionForPMCrossCompatibilityCheck { get; set; }

        public string ServerVersionForPMCrossCompatibilityCheck { get; set; }

        public bool TestHeyRentaZoWithWebSocketClient { get; set; }

        /// <summary>
        /// Where the news feed's client report goes instead of the news server (a test or run points it at 127.0.0.1); null: the news server.
        /// </summary>
        public string NewsFeedAddress { get; set; }

        /// <summary>
        /// This method should be used only for testing
        /// </summary>
        internal static void SetInstanceForTesting(ClientDevConfig testConfig)
        {
            // Replaces the shared config instance for every later reader, so a test that sets it
            // affects all code that runs after it.
            ConfigBase<ClientDevConfig>.instance = testConfig;
        }
    }
}
