/*
 * WCF contract for machine translation plugins in server projects: it lists plugin data, ids and
 * icons, checks language pair and fuzzy correction support, and runs lookups and stores their
 * results. Most operations take all their parameters as one serialized byte array. The
 * unsupported-combination queries instead take typed language codes, resource Guids or MT
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using RentaZo.Common;
using static RentaZo.TranslationEnvironment.MT.MTSettingsData;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject
{
  [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
  public interface IServerProjectMTManager
  {
    [OperationContract]
    byte[] GetEveryMTPluginData(byte[] paramBytes);

    [OperationContract]
    string GetPreTranslationPluginId(byte[] paramBytes);

    [OperationContract]
    string GetPreTranslationPluginName(byte[] paramBytes);

    /// <summary>
    /// The icon is looked up by a plugin id string instead of serialized parameters.
    /// </summary>
    [OperationContract]
    byte[] GetPluginIcon(string pluginID);

    [OperationContract]
    bool IsLangPairSupported(byte[] paramBytes);

    [OperationContract]
    bool AnyEngineSupportsFuzzyCorrection(byte[] paramBytes);

    [OperationContract]
    byte[] MTLookup(byte[] paramBytes);

    [OperationContract]
    byte[] StoreMachineTranslationResult(byte[] paramBytes);

    /// <summary>
    /// Returns lists of string pairs under string keys; this form takes an MT resource Guid for
    /// each target language code, and the next takes target codes and plugin settings directly.
    /// </summary>
    [OperationContract]
    Dictionary<string, List<(string, string)>> GetUnsupportedPluginLangCombinations(string sourceLangCode, Dictionary<string, Guid> mtResourcesWithTargetLangCodes);
    
    [OperationContract]
    Dictionary<string, List<(string, string)>> GetUnsupportedPluginLangCombinationsForMTResource(string sourceLangCode, List<string> targetLangCodes, List<MTSetting> pluginSettings);

    [OperationContract]
    List<string> GetPreTranslationPluginIds(byte[] paramBytes);

    [OperationContract]
    List<AIQEProviders> GetAIQEProviders(byte[] paramBytes);

    [OperationContract]
    byte[] RichLookup(byte[] paramBytes);
  }
}
