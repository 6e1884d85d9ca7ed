/*
 * Implements IServerAsiaOnlineManager by mapping each method to a route under the
 * "server-asia-online-manager" prefix. Each call goes, with its payload or wrapped request object
 * and the method's name, to the inherited PostSync or PostSyncWith helper, and any result is
 * returned unchanged. No work is done locally and no state is kept beyond the base class. Service
 * returns the instance itself.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.AsiaOnlineMT;
using Microsoft.Extensions.Logging;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.AsiaOnlineMT;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerAsiaOnlineManagerService : CompatibilityServiceBase, IServerAsiaOnlineManager, ICompatibilityService<IServerAsiaOnlineManager>, ICompatibilityService
    {
        /// <summary>
        /// Every route in this class starts with this prefix. Suffixes split each capital letter,
        /// so "GetAOLangCodeFromMQShorts" becomes "get-a-o-lang-code-from-m-q-shorts".
        /// </summary>
        private const string apiUrl = "server-asia-online-manager";
        public ServerAsiaOnlineManagerService(ILogger<ServerAsiaOnlineManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
            :base(logger, client, awaiter) { }
        public override ContractWithAddress ContractWithAddress => null;
        public IServerAsiaOnlineManager Service => this;
        public override Type GetServiceContractType()
        {
            return typeof(IServerAsiaOnlineManager);
        }
        public AsiaOnlineConfig GetConfig()
        {
                return PostSync<AsiaOnlineConfig>($"{apiUrl}/get-config", nameof(GetConfig));
        }
        public void SetConfig(AsiaOnlineConfig config)
        {
                PostSyncWith($"{apiUrl}/set-config", config, nameof(SetConfig));
        }
        public AODomainCombination[] ListDomainCombinations(int aolanguagePairCode)
        {
                return PostSyncWith<int, AODomainCombination[]>($"{apiUrl}/list-domain-combinations", aolanguagePairCode, nameof(ListDomainCombinations));
        }
        /// <summary>
        /// No payload and no result, so the PostSync overload without a type argument is used.
        /// </summary>
        public void PingAsiaOnlineServer()
        {
                PostSync($"{apiUrl}/ping-asia-online-server", nameof(PingAsiaOnlineServer));
        }
        public Guid BeginRefreshLanguages()
        {
                return PostSync<Guid>($"{apiUrl}/begin-refresh-languages", nameof(BeginRefreshLanguages));
        }
        /// <summary>
        /// All four arguments, including the caller's config and language-pair list, are packed
        /// into one request. The language code is taken from the helper's reply, not worked out
        /// here.
        /// </summary>
        public int GetAOLangCodeFromMQShorts(string sourceMQShortName, string targetMQShortName, AsiaOnlineConfig actualConfig, List<AsiaOnlineLanguagePair> aoLangPairs)
        {
                return PostSyncWith<GetAOLangCodeFromMQShorts_REQUEST, int>($"{apiUrl}/get-a-o-lang-code-from-m-q-shorts", new GetAOLangCodeFromMQShorts_REQUEST(sourceMQShortName, targetMQShortName, actualConfig, aoLangPairs), nameof(GetAOLangCodeFromMQShorts));
        }
        public int LookingForAOLanguagepairCode(string sourceMQShortName, string targetMQShortName)
        {
                return PostSyncWith<LookingForAOLanguagepairCode_REQUEST, int>($"{apiUrl}/looking-for-a-o-languagepair-code", new LookingForAOLanguagepairCode_REQUEST(sourceMQShortName, targetMQShortName), nameof(LookingForAOLanguagepairCode));
        }
        /// <summary>
        /// The lowercase method name passes through nameof unchanged as "getLanguages", while the
        /// route suffix is "get-languages".
        /// </summary>
        public MQAOLanguageMappings getLanguages()
        {
                return PostSync<MQAOLanguageMappings>($"{apiUrl}/get-languages", nameof(getLanguages));
        }
        public int GetAOLanguageCodeForMQLanguage(string mqShortName)
        {
                return PostSyncWith<string, int>($"{apiUrl}/get-a-o-language-code-for-m-q-language", mqShortName, nameof(GetAOLanguageCodeForMQLanguage));
        }
        public List<int> GetSupportedAOLanguagePairCodes()
        {
                return PostSync<List<int>>($"{apiUrl}/get-supported-a-o-language-pair-codes", nameof(GetSupportedAOLanguagePairCodes));
        }
        public int[] GetProjectIds()
        {
                return PostSync<int[]>($"{apiUrl}/get-project-ids", nameof(GetProjectIds));
        }
    }
}
