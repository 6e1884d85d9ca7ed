/*
 * Sends app start, exit and error events to Application Insights through a process-wide singleton.
 * Initialize must run first. It builds either a disabled client straight away or a task that
 * fetches a connection string, sets up a buffered server channel and attaches global properties.
 * Each event is chained onto that task, so it waits until the client exists, and it is skipped if
 * creating the client faulted. ShutDown flushes through the same task, clears Instance and then
 * blocks for one second.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.WindowsServer.TelemetryChannel;

namespace RentaZo.Common.Telemetry
{
    public class RentazoTelemetryLogger
    {
        /// <summary>
        /// This holds a task rather than a client so that Initialize can return before
        /// configuration finishes. Every use goes through ContinueWith.
        /// </summary>
        private Task<TelemetryClient> telemetryClient;

        /// <summary>
        /// Null before Initialize or InitializeDisabled and after ShutDown; calling event methods
        /// then dereferences null.
        /// </summary>
        public static RentazoTelemetryLogger Instance { get; private set; }

        private RentazoTelemetryLogger()
        {

        }

        public void AppExited()
        {
            PushEvent("AppExited");
        }

        public void AppStarted()
        {
            PushEvent("AppStarted");
        }

        /// <summary>
        /// Sends an "Error" event whose only custom property is the message text.
        /// </summary>
        public void Error(Exception exception, string message)
        {
            var properties = new Dictionary<string, string>
            {
                ["message"] = message
            };

            PushEvent("Error", properties);
        }

        public static void Initialize(bool isEnabled, string connectionDataFile, string connectionStringConfigKey,
                                      params KeyValuePair<string, string>[] contextParamsToAdd)
        {
            // When telemetry is disabled, the instance still gets a client, so callers use the
            // same methods either way.
            if (!isEnabled)
            {
                InitializeDisabled();
                return;
            }

            // The async creation starts but isn't awaited, so Initialize returns at once. A
            // failure shows up only as a faulted task, which PushEvent and ShutDown pass over.
            Instance = new RentazoTelemetryLogger
            {
                telemetryClient = CreateTelemetryClientInstance(connectionDataFile, connectionStringConfigKey, contextParamsToAdd)
            };
        }

        private static async Task<TelemetryClient> CreateTelemetryClientInstance(string connectionDataFile,
                                                                                 string connectionStringConfigKey,
                                                                                 KeyValuePair<string, string>[] contextParamsToAdd)
        {
            TelemetryConfiguration configuration =
                await BuildConfigurationAsync(connectionDataFile, connectionStringConfigKey);

            var telemetryClient = new TelemetryClient(configuration);
            // Global properties are added to every event this client sends.
            AddContextParams(telemetryClient.Context.GlobalProperties, contextParamsToAdd);

            return telemetryClient;
        }

        public static void InitializeDisabled()
        {
            // DisableTelemetry keeps the client from sending anything. The client is wrapped in a
            // completed task, so PushEvent runs its continuation without waiting.
            var telemetryConfigurationRef = new TelemetryConfiguration { DisableTelemetry = true };
            TelemetryClient telemetryClientRef = new TelemetryClient(telemetryConfigurationRef);

            Instance = new RentazoTelemetryLogger
            {
                telemetryClient = Task.FromResult(telemetryClientRef)
            };
        }

        public static void ShutDown()
        {
            if (Instance == null)
            {
                return;
            }

            // OnlyOnRanToCompletion skips the flush when client creation faulted or was cancelled.
            Instance.telemetryClient.ContinueWith(telemtryClientInitTask =>
            {
                telemtryClientInitTask.Result.Flush();
            }, TaskContinuationOptions.OnlyOnRanToCompletion);

            // The instance is cleared without waiting for the flush; the continuation already
            // holds the task it needs.
            Instance = null;

            // giving the flush some time to finish uploading the remaining telemetry events.
            Thread.Sleep(1000);
        }

        private static void AddContextParams(IDictionary<string, string> targetProps, KeyValuePair<string, string>[] contextParamsToAdd)
        {
            // The fixed keys are written first and the caller's pairs after them. A caller pair
            // with the same key therefore replaces the serial, PC ID or version.
            targetProps[TelemetryLoggerConsts.ContextKeys.Common.Serial] = GetSerial();
            targetProps[TelemetryLoggerConsts.ContextKeys.Common.PcId] = ActivationHandler.GetPcIdStr();
            // When no version is available, the property is stored as null instead of throwing.
            targetProps[TelemetryLoggerConsts.ContextKeys.Common.Version] = ActivationHandler.GetMainProductVersion()?.ToString();

            foreach (KeyValuePair<string, string> keyValueToAdd in contextParamsToAdd)
            {
                targetProps[keyValueToAdd.Key] = keyValueToAdd.Value;
            }
        }

        private static async Task<string> GetConnectionString(string connectionDataFile, string connectionStringConfigKey)
        {
            var connectionStringProvider = new TelemetryConnectionStringSource();
            string telemetryConnectionString =
                await connectionStringProvider.GetConnectionStringAsync(connectionDataFile);
            return telemetryConnectionString;
        }

        private static string GetSerial()
        {
            // The value stays empty when no serial is stored, so the Serial property is always
            // present.
            string serialNumberString = string.Empty;

            if (ActivationHandler.IsSerialStored())
            {
                var snum = new SerialNumber();
                ActivationHandler.GetSerialInfo(snum);
                // GetSerialInfo fills the new object in place, and its parts are then joined into
                // one string.
                serialNumberString = snum.GetPartsInOne();
            }

            return serialNumberString;
        }

        private static async Task<TelemetryConfiguration> BuildConfigurationAsync(string connectionDataFile, string connectionStringConfigKey)
        {
            var channel = new ServerTelemetryChannel();

            // The transmission buffer is limited to a 1 MB in memory footprint.
            channel.MaxTransmissionBufferCapacity = 1024 * 1024;

            string telemetryConnectionString = await GetConnectionString(connectionDataFile, connectionStringConfigKey);

            var configuration = new TelemetryConfiguration
            {
                TelemetryChannel = channel,
                DisableTelemetry = false,
                ConnectionString = telemetryConnectionString
            };

            // The channel is initialized after the configuration that references it exists.
            channel.Initialize(configuration);
            return configuration;
        }

        private void PushEvent(string eventName, IDictionary<string, string> properties = null)
        {
            // Each event is queued onto the client task, so calls made before the client is ready
            // are sent once it completes.
            telemetryClient.ContinueWith(telemtryClientInitTask =>
            {
                telemtryClientInitTask.Result.TrackEvent(eventName, properties);
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }
    }
}
