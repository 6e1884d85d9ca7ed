/*
 * Declares the states of an AsiaOnline machine translation work unit and the WCF contract a client
 * uses to configure the AsiaOnline link. The contract also lists domain combinations and maps MQ
 * language short names to AsiaOnline language and pair codes. Client and server share the Bridarix
 * namespace, so operation names and signatures must match on both sides.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.Telemetry;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.MTInterfaces;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.TranslationMemory;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using RentaZo.Addins.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.Networking.Common.CMSGateway.Events;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Common.WCFCommunication;
using System.Security.Claims;
using RentaZo.Networking.Common.HeavyResources.TermBases;
namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    public enum AOLWorkUnitStatus
    {
        S00_NotStarted,
        S01_Exported,
        S02_Uploaded,
        S03_MTranslated,
        S04_ResultDownloaded,

        /// <summary>
        /// Members take implicit values, so a prefix number is not the stored value.
        /// S10_UpdatedInProject is 5 and S16_StoppedWaiting is 11, and inserting a member shifts
        /// every later value.
        /// </summary>
        S10_UpdatedInProject,

        /// <summary>
        /// S11 to S15 are the failed forms of the steps that reach S01 to S10, from a failed export
        /// to a failed update.
        /// </summary>
        S11_ExportFailed,
        S12_UploadFailed,
        S13_MTFailed,
        S14_DownloadFailed,
        S15_UpdateFailed,
        S16_StoppedWaiting
    };

    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace)]
    public interface IServerAsiaOnlineManager
    {
        [OperationContract]
        AsiaOnlineConfig GetConfig();

        [OperationContract]
        void SetConfig(AsiaOnlineConfig config);

        [OperationContract]
        AODomainCombination[] ListDomainCombinations(int aolanguagePairCode);

        [OperationContract]
        void PingAsiaOnlineServer();

        [OperationContract]
        Guid BeginRefreshLanguages();

        /// <summary>
        /// Unlike LookingForAOLanguagepairCode, the caller passes in the config and the pair list
        /// to search.
        /// </summary>
        [OperationContract]
        int GetAOLangCodeFromMQShorts(string sourceMQShortName, string targetMQShortName, AsiaOnlineConfig actualConfig, List<AsiaOnlineLanguagePair> aoLangPairs);

        [OperationContract]
        int LookingForAOLanguagepairCode(string sourceMQShortName, string targetMQShortName);

        [OperationContract]
        MQAOLanguageMappings getLanguages();

        [OperationContract]
        int GetAOLanguageCodeForMQLanguage(string mqShortName);

        [OperationContract]
        List<int> GetSupportedAOLanguagePairCodes();

        [OperationContract]
        int[] GetProjectIds();
    }
}
