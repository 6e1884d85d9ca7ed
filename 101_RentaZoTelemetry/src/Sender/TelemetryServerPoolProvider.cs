/*
 * Yields a sender agent for each ingestion server to try. If a file named
 * TelemetryAddressOverride.txt exists in the app data directory, each non-blank line that parses
 * as an absolute URI yields an agent, and invalid lines are logged and skipped. Otherwise the only
 * agent is for the production address. Enumeration is lazy, so the file is checked again each time
 * the sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RentaZo.Telemetry.Sender;

namespace RentaZo.Telemetry.Sender
{
    public class TelemetryServerPoolProvider : ITelemetryServerPoolProvider
    {
        public TelemetryServerPoolProvider(
            string appDataDirectory,
            string senderApplicationName,
            string senderApplicationVersion,
            ITelemetryLogger logger)
        {
            this.appDataDirectory = appDataDirectory;
            this.senderApplicationName = senderApplicationName;
            this.senderApplicationVersion = senderApplicationVersion;
            this.logger = logger;
        }

        public IEnumerable<ITelemetrySenderAgent> EnumeratePotentialServers()
        {
            string overrideUrlsFilePath = Path.Combine(appDataDirectory, "TelemetryAddressOverride.txt");
            // An override file with no valid lines yields no agents at all; the production address
            // is not used as a fallback.
            if (File.Exists(overrideUrlsFilePath)) // debug: the file will not be deployed to the users' computers, only used if a developer creates it manually.
            {
                string[] urlsFromFile = File.ReadAllLines(overrideUrlsFilePath);
                foreach (var url in urlsFromFile)
                    if (!string.IsNullOrEmpty(url) && !string.IsNullOrWhiteSpace(url))
                    {
                        // The agent receives the normalized AbsoluteUri, so for example a bare
                        // host URL gains a trailing slash.
                        if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                            yield return create(uri.AbsoluteUri);
                        else
                            logger.WriteError($"Telemetry override file present, but URL {url} is not valid.");
                    }
            }
            else
            {
                yield return create(IngestionServerAddresses.Production);
            }
        }

        /// <summary>
        /// A new agent is built on every enumeration, so agents are not shared between
        /// enumerations.
        /// </summary>
        private ITelemetrySenderAgent create(string url) => new TelemetrySenderAgent(url, senderApplicationName, senderApplicationVersion);

        // static factory method to get easy-to-read code at the caller.
        public static ITelemetryServerPoolProvider Create(
            string appDataDirectory,
            string senderApplicationName,
            string senderApplicationVersion,
            ITelemetryLogger logger) => new TelemetryServerPoolProvider(appDataDirectory,
                senderApplicationName,
                senderApplicationVersion,
                logger);

        private readonly string appDataDirectory;
        private readonly string senderApplicationName;
        private readonly string senderApplicationVersion;
        private readonly ITelemetryLogger logger;
    }
}
