using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.MT.Common;

namespace RentaZo.TranslationEnvironment.MT.Handlers
{
    /// <summary>
    /// A project's MT handler: the MT lookups, plug-in data and events of the MT manager, with the project's own switches.
    /// </summary>
    public interface IMTHandler : IMTManagerCommon, IMTEventHandler
    {
        bool MTPluginsDisabledInProject { get; set; }
        string GetMatchPatchMTPluginId(LanguagePair languagePair);
        void UnRegisterTMLookupProvider(ITMLookupProvider tmLookupProvider);
        void Reset();
        bool AsyncLookup(MTLookupOptions lookupOptions);
        /// <summary>Sets MT up for a language pair with its settings; answers, per plug-in, its language support.</summary>
        System.Collections.Generic.Dictionary<string, SupportedLanguageQueryResult> Setup(LanguagePair languagePair, Managers.MTSettings.MTSettingsDataWithResourceRef data);
    }
}
