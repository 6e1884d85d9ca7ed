/*
 * Gives desktop code an IServerProjectMTManager implementation whose members all forward to server
 * routes instead of doing machine translation work locally. Each method builds a route from the
 * apiUrl prefix plus a hyphenated endpoint name. It hands its argument to the inherited
 * PostSyncWith helper and returns that helper's result unchanged. Most methods take and return
 * opaque byte arrays, so the payloads are encoded and decoded outside this class. The logger, API
 * client and awaiter are only passed on to the base class.
 */
using RentaZo.Common;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject;
using static RentaZo.TranslationEnvironment.MT.MTSettingsData;
using Microsoft.Extensions.Logging;
using Bridarix.Utils.WCF.Server;
using System;
using System.Collections.Generic;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// Implements the contract and also ICompatibilityService of that same contract, so one object
    /// is both the implementation and the value of its own Service property.
    /// </summary>
    public class ServerProjectMTManagerService : CompatibilityServiceBase, IServerProjectMTManager, ICompatibilityService<IServerProjectMTManager>
    {
        /// <summary>
        /// Route prefix shared by every endpoint below, so changing it moves all of them at once;
        /// for example, MTLookup posts to server-project-m-t-manager/m-t-lookup.
        /// </summary>
        private const string apiUrl = "server-project-m-t-manager";
        

        public ServerProjectMTManagerService(ILogger<ServerProjectMTManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter)
        {
        }

        /// <summary>
        /// Returns null instead of a contract address; the methods in this class reach the server
        /// through the routes built from apiUrl.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        public IServerProjectMTManager Service => this;

        /// <summary>
        /// Reports IServerProjectMTManager as the contract, which matches the interface the class
        /// implements and the type that Service returns.
        /// </summary>
        public override Type GetServiceContractType()
        {
            return typeof(IServerProjectMTManager);
        }

        /// <summary>
        /// Passes the payload bytes on untouched; their layout is set by the code that builds and
        /// reads them, not here.
        /// </summary>
        public byte[] GetEveryMTPluginData(byte[] paramBytes)
        {
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/get-every-m-t-plugin-data", paramBytes);
        }

        public string GetPreTranslationPluginId(byte[] paramBytes)
        {
            return PostSyncWith<byte[], string>($"{apiUrl}/get-pre-translation-plugin-id", paramBytes);
        }

        public string GetPreTranslationPluginName(byte[] paramBytes)
        {
            return PostSyncWith<byte[], string>($"{apiUrl}/get-pre-translation-plugin-name", paramBytes);
        }

        /// <summary>
        /// Unlike the byte-array methods, this one sends the plugin ID string itself as the request
        /// body.
        /// </summary>
        public byte[] GetPluginIcon(string pluginID)
        {
            return PostSyncWith<string, byte[]>($"{apiUrl}/get-plugin-icon", pluginID);
        }

        public bool IsLangPairSupported(byte[] paramBytes)
        {
            return PostSyncWith<byte[], bool>($"{apiUrl}/is-lang-pair-supported", paramBytes);
        }

        public bool AnyEngineSupportsFuzzyCorrection(byte[] paramBytes)
        {
            return PostSyncWith<byte[], bool>($"{apiUrl}/any-engine-supports-fuzzy-correction", paramBytes);
        }

        public byte[] MTLookup(byte[] paramBytes)
        {
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/m-t-lookup", paramBytes);
        }

        public byte[] StoreMachineTranslationResult(byte[] paramBytes)
        {
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/store-machine-translation-result", paramBytes);
        }

        /// <summary>
        /// Wraps both arguments in one request object because the helper takes a single body; the
        /// reply maps a string key to a list of string pairs.
        /// </summary>
        public Dictionary<string, List<(string, string)>> GetUnsupportedPluginLangCombinations(string sourceLangCode, Dictionary<string, Guid> mtResourcesWithTargetLangCodes)
        {
            return PostSyncWith<GetUnsupportedPluginLangCombinations_REQUEST, Dictionary<string, List<(string, string)>>>($"{apiUrl}/get-unsupported-plugin-lang-combinations", 
                new GetUnsupportedPluginLangCombinations_REQUEST(sourceLangCode, mtResourcesWithTargetLangCodes));
        }

        /// <summary>
        /// Packs the source code, the target codes and the plugin settings into its own request
        /// type and sends them to a route separate from the previous method.
        /// </summary>
        public Dictionary<string, List<(string, string)>> GetUnsupportedPluginLangCombinationsForMTResource(string sourceLangCode, List<string> targetLangCodes,
            List<MTSetting> pluginSettings)
        {
            return PostSyncWith<GetUnsupportedPluginLangCombinationsForMTResource_REQUEST, Dictionary<string, List<(string, string)>>>($"{apiUrl}/get-unsupported-plugin-lang-combinations-for-m-t-resource",
                new GetUnsupportedPluginLangCombinationsForMTResource_REQUEST(sourceLangCode, targetLangCodes, pluginSettings));
        }

        public List<string> GetPreTranslationPluginIds(byte[] paramBytes)
        {
            return PostSyncWith<byte[], List<string>>($"{apiUrl}/get-pre-translation-plugin-ids", paramBytes);
        }

        /// <summary>
        /// The endpoint segment spells the acronym letter by letter as get-a-i-q-e-providers,
        /// following the same hyphenation as m-t in the other routes.
        /// </summary>
        public List<AIQEProviders> GetAIQEProviders(byte[] paramBytes)
        {
            return PostSyncWith<byte[], List<AIQEProviders>>($"{apiUrl}/get-a-i-q-e-providers", paramBytes);
        }

        public byte[] RichLookup(byte[] paramBytes)
        {
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/rich-lookup", paramBytes);
        }
    }
}
